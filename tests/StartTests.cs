using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void NewGameLoadsTablesAndEquipsWeaponOne()
    {
        StartGame();
        Assert.Equal(11, GM.GetComponent<FormulaManager>().list_FormulaData.Count);
        Assert.Equal(10, GM.weaponeManager.list_weapone_spec_data.Count);
        Assert.Equal(1, GM.stageManager.GetSaveData.CurStage);
        Assert.Contains(GM.player.list_weapone, w => w.GetComponent<Weapone>().weapone_data.no == 1);
    }
}

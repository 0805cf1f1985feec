/*
 * Serializable struct holding a spec type code, a value and a type string.
 */
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public struct GearSpecParam
{
    public int SpecValueType;
    public float value;
    public string type;
}

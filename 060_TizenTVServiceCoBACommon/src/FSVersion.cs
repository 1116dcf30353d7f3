namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// The CoBA framework versions a component registers at (025's factory registers its DH category and
    /// TerraBottom classes at V10, the placeholder layer at V1); the value is the registered version number.
    /// </summary>
    public enum FSVersion
    {
        V1 = 1,
        V10 = 10,
    }
}

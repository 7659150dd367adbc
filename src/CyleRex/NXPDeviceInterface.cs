namespace CyleRex
{
    /// <summary>
    /// FormUpdateFW creates one and never calls it.
    /// </summary>
    public class NXPDeviceInterface
    {
    }
}

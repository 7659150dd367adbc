namespace MelriZa
{
    /// <summary>
    /// One SDK result as Form_Update queues it for its message thread.
    /// </summary>
    public class AirohaMessage
    {
        public int statusCode;
        public int msgID;
        public double extra1;
        public double extra2;
        public byte[] extra3;
        public byte[] data3_raw;
    }
}

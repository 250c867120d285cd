namespace NetWiCoLib
{
    /// <summary>
    /// Where a display takes its readings from; written by name in the ini's [Client] Medium.
    /// </summary>
    public enum Medium
    {
        Server,
        File,
        Database,
        UdpMulticast
    }
}

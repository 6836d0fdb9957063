namespace NorneFen.Network
{
    /// <summary>
    /// Result of an exchange; OK (0) is success and the default of every response.
    /// </summary>
    public enum ErrorCode
    {
        OK,
        SERVER,
        NORESPONSE,
        NOAPI,
        TIMEOUT,
    }
}

namespace NorneFen.Network.Common
{
    public static class Const
    {
        /// <summary>
        /// The success code under the name UINoticeList compares with.
        /// </summary>
        public static class eErrorCode
        {
            public const ErrorCode EC_SUCCESS = ErrorCode.OK;
        }
    }
}

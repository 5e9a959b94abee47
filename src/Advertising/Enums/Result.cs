namespace Advertising.Enums
{
    public enum Result
    {
        Success,
        Fail,
        NoAdvertise,
        NoInternet,
        GlobalError,
        /// <summary>A rewarded video watched to the end: what the providers report as Success.</summary>
        Finished = Success
    }
}

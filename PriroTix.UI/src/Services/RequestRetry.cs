namespace PriroTix.UI.Services
{
    /// <summary>
    /// How often RequestService sends a request again after a network failure or an answer whose
    /// error detail asks for a retry, and how long it waits before each new attempt.
    /// </summary>
    public class RequestRetry
    {
        public RequestRetry(int retries, int delayInMilliseconds = 0)
        {
            Retries = retries;
            DelayInMilliseconds = delayInMilliseconds;
        }

        public int Retries { get; }

        public int DelayInMilliseconds { get; }
    }
}

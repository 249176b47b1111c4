// Stand-in for BestHTTP's HTTPRequestStates: where a request is; Finished means the server answered, whatever the status code.
namespace BestHTTP
{
    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }
}

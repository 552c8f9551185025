/*
 * Declares Result, whose getStatus reports a completed request's status.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Status getStatus();
    }
}

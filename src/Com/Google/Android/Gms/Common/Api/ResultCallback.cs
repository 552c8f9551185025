/*
 * Declares a callback whose onResult receives a typed Result when it arrives.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public interface ResultCallback<R>
        where R : Result
    {
        void onResult(R arg_Result_1);
    }
}

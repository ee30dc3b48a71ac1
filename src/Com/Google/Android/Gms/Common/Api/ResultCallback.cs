/*
 * Declares a callback that receives one result of a Result-derived type.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public interface ResultCallback<R> where R : Result
    {
        void onResult(R value);
    }
}

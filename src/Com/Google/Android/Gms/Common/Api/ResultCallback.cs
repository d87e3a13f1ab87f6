using Com.Google.Android.Gms.Common.Api;
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
    /** An interface for receiving notifications from Google APIs.  The class of R will vary by API;
     * for example, it will be Result for most APIs, but some also provide interfaces that extend
     * Result, and that are used as R.  The Api specific documentation will detail which Result type
     * is provided with each aspect of that API.
     *
     * @param <R> The class of the result that will be provided.
     */
    public interface ResultCallback<R> where R : Result
    {
        /**
         * Called when the result of the API request is available.
         *
         * @param result The result of the API request.
         */
        void onResult(R result);
    }
}

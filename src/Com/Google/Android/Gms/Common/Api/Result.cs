using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
    /**
     * Interface representing the result of an asynchronous operation. Specific classes may
     * provide additional methods to retrieve additional information about the outcome of the
     * operation.
     */
    public interface Result
    {
        /**
         * Gets the status of the operation.
         *
         * @return The status.
         */
        Status getStatus();
    }
}

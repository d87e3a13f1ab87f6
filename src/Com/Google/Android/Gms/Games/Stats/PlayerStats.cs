using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
    /**
     * Data interface for player stats.
     *
    **/
    public interface PlayerStats
    {
        /**
         * The average number of seconds a session with this player lasts.
         * @returns The average number of seconds a session with this player lasts. If there is
         * insufficient data to generate the average, computes the current session length instead.
         */
        float getAverageSessionLength();

        /**
         * The predicted probably that this player will not return to the game after 28 days of no
         * contact.
         *
         * @returns A value between 0.0 [very unlikely to churn] and 1.0 [very likely to churn].
         * Returns -1.0f if less than a day has passed since the first login.
         */
        float getChurnProbability();

        /**
         * The number of days since the player last played the game.
         *
         * @returns Number of days since the player last played the game.
         */
        int getDaysSinceLastPlayed();

        /**
         * The number of purchases made by this player.
         *
         * @returns the number of purchases made in the last 28 days of gameplay.
         */
        int getNumberOfPurchases();

        /**
         * The number of sessions of this player.
         *
         * @returns The total number of sessions.
         */
        int getNumberOfSessions();

        /**
         * The percentile that this player's session number compared to the other players in the same
         * cohort.
         * @returns percentile compared to other players in the receiver's cohort. Ranges from 0.0 to
         * 1.0.  Negative values indicate insufficient data to compute.
         */
        float getSessionPercentile();

        /**
         * The percentile that this player's spending ranks compared to the other players in the sam
         * cohort.
         * @returns percentile compared to other players in the receiver's cohort. Ranges from 0.0 to
         * 1.0.  Negative values indicate insufficient data to compute.
         */
        float getSpendPercentile();

        /**
         * The predicted probability that this player will make at least one purchase in the next week.
         *
         * @returns The probability that this player will make at least one purchase in the next week.
         * Ranges from 0.0 to 1.0.  Negative values indicate insufficient data to compute.
         */
        float getSpendProbability();

        /**
         * The predicted probability that that this player will be a "high spender".
         *
         * @returns The probability that this player will be a "high spender". Ranges from 0.0 to 1.0.
         * Negative values indicate insufficient data to compute.
         */
        float getHighSpenderProbability();

        /**
         * The predicted player spend in units of 1/1,000,000ths of "Purchase Units" (PU).
         *
         * @returns The predicted player spend in units of 1/1,000,000ths of "Purchase Units" (PU).
         * Negative values indicate insufficient data to compute.
         */
        float getTotalSpendNext28Days();
    }
}

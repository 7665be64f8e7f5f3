/*
 * Treats any response status whose value is above zero as success.
 */
namespace GooglePlayGames.BasicApi
{
    public class CommonTypesUtil
    {
        public static bool StatusIsSuccess(ResponseStatus status)
        {
            return status > 0;
        }
    }
}

/*
 * Static text for the about screen: an app description, an ownership notice and two web addresses.
 * The addresses have no scheme, because the about screen adds one before it opens them.
 */
namespace Quixo.Model
{
    public class AboutMessage
    {
        private static string appInfo = "THE CUBE TIC TAC TOE is a game that\ngives you a fun and to enjoy your logic.";
        private static string companyInfo = "This game is owned by Talvevia s.r.o. company.\nAll proprietary and copy rights are reserved. (c) 2015";

        private static string appWebInfo = "cubetictac.talvevia.example";
        private static string companyWebInfo = "talvevia.example";

        public static string getAppInfo()
        {
            return appInfo;
        }

        public static string getCompanyInfo()
        {
            return companyInfo;
        }

        public static string getAppWebInfo()
        {
            return appWebInfo;
        }

        public static string getCompanyWebInfo()
        {
            return companyWebInfo;
        }


    }



}

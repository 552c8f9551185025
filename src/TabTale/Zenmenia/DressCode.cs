/*
 * A dress code of the day: its main property and the properties that may go with it.
 */
namespace TabTale.Zenmenia
{
    public class DressCode
    {
        private string mMasterProperty;
        private string[] mDeputyProperties;

        public DressCode(string pMasterProperty, string[] pDeputyProperties)
        {
            mMasterProperty = pMasterProperty;
            mDeputyProperties = pDeputyProperties;
        }

        public string getMasterProperty()
        {
            return mMasterProperty;
        }

        public string randromDeputyProperty()
        {
            return mDeputyProperties.GetRandomItem();
        }
    }
}

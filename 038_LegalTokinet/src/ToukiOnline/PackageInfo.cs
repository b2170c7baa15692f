/*
 * A plain holder of five publicly settable strings with no logic of its own, so any checking of
 * their values rests with the code that fills and reads them.
 */
using Legal.Tokinet;
using Legal.Tokinet.ToukiOnline;

namespace Legal.Tokinet.ToukiOnline
{ 
    public class PackageInfo
    {
        public string Name
        {
            get;
            set;
        }

        public string ShinseiInit
        {
            get;
            set;
        }

        public string HoseiInit
        {
            get;
            set;
        }

        public string TorisageInit
        {
            get;
            set;
        }

        public string Tool { get; set; }
    }//end PackageInfo

}//end Legal.Tokinet.ToukiOnline

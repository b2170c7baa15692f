/*
 * Provides the shared Tokinet resources by installing a ResourceFactory into TokinetResources only
 * when none is set yet, so one placed there earlier is kept. The Resources getter calls Init on
 * each read, so callers need no separate setup call.
 */
using Legal.G2Bridge.Tokinet.DataModel.Yoshiki;
using Legal.G2Bridge.Tokinet.DataModel.Site;
using Legal.G2Bridge.Tokinet.DataModel.FenrobexSC;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.Tokinet.DataModel
{
    public static class G2TokinetResourceManager
    {
        public static void Init()
        {
            // Guarding on HasResources stops repeated calls from replacing the installed factory
            // and its managers.
            if (!TokinetResources.HasResources)
            {
                TokinetResources.Resources = new ResourceFactory();
            }

        }

        public static ITokinetResources Resources
        {
            get
            {
                Init();
                return TokinetResources.Resources;
            }

        }

        /// <summary>
        /// Creates its three managers once in the constructor and hands back the same instances on
        /// every property read.
        /// </summary>
        private class ResourceFactory : ITokinetResources
        {
            private YoshikiManager _yoshikiMgr;
            private TokishoSiteManager _tokishoMgr;
            private FenrobexSCSiteManager _mojscMgr;

            public ResourceFactory()
            {
                this._yoshikiMgr = new YoshikiManager();
                this._tokishoMgr = new TokishoSiteManager();
                this._mojscMgr = new FenrobexSCSiteManager();
            }

            public IYoshikiManager YoshikiManager
            {
                get
                {
                    return this._yoshikiMgr;
                }
            }

            public ITokishoSiteManager TokishoSiteManager
            {
                get
                {
                    return this._tokishoMgr;
                }
            }

            /// <summary>
            /// The FenrobexSC manager is exposed through the same interface as the Tokisho site manager.
            /// </summary>
            public ITokishoSiteManager FenrobexSCSiteManager
            {
                get
                {
                    return this._mojscMgr;
                }
            }
        }


    }
}

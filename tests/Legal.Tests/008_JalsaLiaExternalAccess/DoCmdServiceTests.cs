/*
 * Tests how AbstractDoCmdService routes a command path to its handlers. RecordingDoCmdService
 * keeps each handler's arguments in public fields for the assertions and answers Success. DoCmd
 * takes a command path, a DoCmdParameter carrying the anchor key, window handle and modeless flag,
 * and a DoCmdRequest carrying the requesting user and a body. Anchor commands are unpacked into
 * the matching Impl method and other paths go to DoCmdImpl. Unknown Anchor commands answer
 * NotSupport, and a missing anchor key throws before any handler runs.
 */
using System;
using System.Collections.Generic;
using JalsaLia.ExternalAccess;
using JalsaLia.ExternalAccess.Anchor;
using JalsaLia.ExternalAccess.Service.DoCmd;
using JalsaLia.ExternalAccess.Service.DoCmd.Anchor;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using Xunit;

namespace Legal.Tests.JalsaLiaExternalAccess
{
    /// <summary>
    /// An application's DoCmd service, as 013/014 derive theirs from AbstractDoCmdService: each
    /// handler records what reached it and answers with a status and an XML body.
    /// </summary>
    public class RecordingDoCmdService : AbstractDoCmdService
    {
        /// <summary>
        /// Every field keeps its default until a handler sets it, so a test can tell which handler
        /// ran from Called and what it was given from the others.
        /// </summary>
        public string Called;
        public IJalsaLiaAppUserInfo User;
        public Dictionary<string, string> ParamList;
        public string[] Formats;
        public IntPtr Hwnd;
        public bool Modeless;
        public Dictionary<string, string> Options;
        public CommonDataAccessor CommonData;

        protected override string GetServiceName() { return "jiken"; }

        /// <summary>
        /// Every handler goes through Record, which stores the handler's label and user and returns
        /// a new Success response that a handler may then give a body.
        /// </summary>
        private IJalsaLiaDoCmdResponse Record(string name, IJalsaLiaAppUserInfo appUser)
        {
            Called = name;
            User = appUser;
            return new DoCmdResponse(ResponseStatus.Success);
        }

        /// <summary>
        /// CreateTarget receives the common data taken from the request body and, as its test
        /// shows, runs even with a null parameter, so it needs no anchor key.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdCreateAnchorTargetImpl(IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter, CommonDataAccessor commonData)
        {
            CommonData = commonData;
            return Record("CreateTarget", appUser);
        }

        protected override IJalsaLiaDoCmdResponse DoCmdSelectAnchorTargetImpl(IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter)
        {
            return Record("SelectTarget", appUser);
        }

        protected override IJalsaLiaDoCmdResponse DoCmdSelectAnchorTargetListImpl(IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter)
        {
            return Record("SelectTargetList", appUser);
        }

        /// <summary>
        /// The formats arrive already split from the comma list under anc-dat-fmt, and the answer
        /// echoes jikenid as Bango, so jikenid:7 comes back as Bango 7.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdGetCommonFormatDatasImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList, string[] formats)
        {
            ParamList = paramList;
            Formats = formats;
            var res = Record("GetCommonFormatData", appUser);
            var data = new CommonDataAccessor();
            var bukken = new BukkenAccessor(BukkenType.Toti);
            bukken.Syozai = "千代田区霞が関一丁目";
            bukken.Bango = paramList["jikenid"];
            data.BukkenList.Add(bukken);
            res.SetCommonDataBody(data);
            return res;
        }

        protected override IJalsaLiaDoCmdResponse DoCmdAddCommonFormatDatasImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList, CommonDataAccessor commonData)
        {
            ParamList = paramList;
            CommonData = commonData;
            return Record("AddCommonFormatData", appUser);
        }

        /// <summary>
        /// The window handle and modeless flag come from the parameter, and options come from the
        /// request's dictionary body.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdAnchorEditTargetImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList, IntPtr hParentWnd, bool modeless, Dictionary<string, string> options)
        {
            ParamList = paramList;
            Hwnd = hParentWnd;
            Modeless = modeless;
            Options = options;
            return Record("EditTarget", appUser);
        }

        protected override IJalsaLiaDoCmdResponse DoCmdAnchorDeleteTargetImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList)
        {
            return Record("DeleteTarget", appUser);
        }

        protected override IJalsaLiaDoCmdResponse DoCmdAnchorCanDeleteTargetImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList)
        {
            return Record("CanDeleteTarget", appUser);
        }

        /// <summary>
        /// Sets a status body of Deleted with a message, which both these tests and the router test
        /// read back from the response.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdAnchorGetStatusImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList)
        {
            ParamList = paramList;
            var res = Record("GetStatus", appUser);
            res.SetAnchorStatusBody(new AnchorStatusAccessor { Status = AnchorTargetStatus.Deleted, Message = "削除済み" });
            return res;
        }

        protected override IJalsaLiaDoCmdResponse DoCmdAnchorGetStreamImpl(IJalsaLiaAppUserInfo appUser, Dictionary<string, string> paramList)
        {
            return Record("GetStream", appUser);
        }

        /// <summary>
        /// Paths outside Anchor/ arrive here with the full path as the command, so Box/Select is
        /// recorded as Impl:Box/Select.
        /// </summary>
        protected override IJalsaLiaDoCmdResponse DoCmdImpl(string command, IJalsaLiaAppUserInfo appUser, IJalsaLiaDoCmdParameter parameter, IJalsaLiaDoCmdRequest request)
        {
            return Record("Impl:" + command, appUser);
        }
    }

    public class DoCmdServiceTests
    {
        /// <summary>
        /// Stores the anchor's ParamKey under the key the base class reads for anchor commands;
        /// without this entry, an anchor command throws KeyNotFoundException, as the last test
        /// shows.
        /// </summary>
        private static DoCmdParameter AnchorParameter(ExternalAnchor anchor)
        {
            var parameter = new DoCmdParameter();
            parameter.Items[AnchorParameterDef.Request_Param_Key_AnchorKey] = anchor.ParamKey;
            return parameter;
        }

        /// <summary>
        /// The user set here becomes the appUser that the handler receives.
        /// </summary>
        private static DoCmdRequest RequestFrom(string appId, string userId, string userName)
        {
            var request = new DoCmdRequest();
            request.SetRequestUser(new AppUserInfo { AppId = appId, UserId = userId, UserName = userName });
            return request;
        }

        [Fact]
        public void GetStatusReachesItsHandlerAndAnswersWithStatusAndXml()
        {
            var service = new RecordingDoCmdService();
            var anchor = new ExternalAnchor("JALBEVIK", "jiken", "JikenId:42");

            // The ParamKey JikenId:42 reaches the handler as the dictionary entry jikenid with
            // value 42, so keys are lowered on the way.
            var response = service.DoCmd(AnchorCommandDef.Cmd_Path_Anchor_GetStatus, AnchorParameter(anchor), RequestFrom("QUABEVIK", "u1", "山田"));

            Assert.Equal("GetStatus", service.Called);
            Assert.Equal("42", service.ParamList["jikenid"]);
            Assert.Equal("QUABEVIK", service.User.AppId);
            Assert.Equal("u1", service.User.UserId);
            Assert.Equal("山田", service.User.UserName);
            Assert.Equal(ResponseStatus.Success, response.Status);
            // A response that carries an XML body is marked with the application/xml Content-Type
            // header.
            Assert.Equal("application/xml", response.Header["Content-Type"]);
            var status = response.GetAnchorStatusBody();
            Assert.Equal(AnchorTargetStatus.Deleted, status.Status);
            Assert.Equal("削除済み", status.Message);
        }

        [Fact]
        public void GetCommonFromatDataSplitsTheFormatsAndReturnsCommonData()
        {
            var service = new RecordingDoCmdService();
            var parameter = AnchorParameter(new ExternalAnchor("JALBEVIK", "jiken", "jikenid:7"));
            // The format list is set directly on the parameter items under anc-dat-fmt, as a
            // comma-separated string.
            parameter.Items["anc-dat-fmt"] = "bukken,kanyosya";

            // The command path keeps the Fromat spelling used by the service's routing; a null
            // request still reaches the handler.
            var response = service.DoCmd("Anchor/GetCommonFromatData", parameter, null);

            Assert.Equal(new[] { "bukken", "kanyosya" }, service.Formats);
            // With no request there is no user, so the handler gets null for appUser.
            Assert.Null(service.User);
            var bukken = response.GetCommonDataBody().BukkenList[0];
            Assert.Equal(BukkenType.Toti, bukken.Type);
            Assert.Equal("7", bukken.Bango);
        }

        [Fact]
        public void EditTargetReceivesWindowModelessAndOptionsFromTheRequest()
        {
            var service = new RecordingDoCmdService();
            var parameter = AnchorParameter(new ExternalAnchor("JALBEVIK", "jiken", "jikenid:7"));
            // Both values go into the parameter, not the request.
            parameter.SetWindowHandle(new IntPtr(1234));
            parameter.SetModelessMode(true);
            var request = new DoCmdRequest();
            // The dictionary body of the request reaches the handler as its options.
            request.SetDictionaryBody(new Dictionary<string, string> { { "tab", "bukken" } });

            service.DoCmd("Anchor/EditTarget", parameter, request);

            Assert.Equal("EditTarget", service.Called);
            Assert.Equal(new IntPtr(1234), service.Hwnd);
            Assert.True(service.Modeless);
            Assert.Equal("bukken", service.Options["tab"]);
        }

        [Fact]
        public void CreateTargetHandsOnTheCommonDataOfTheRequestBody()
        {
            var service = new RecordingDoCmdService();
            var data = new CommonDataAccessor();
            data.KanyosyaList.Add(new KanyosyaAccessor(KanyosyaType.Kojin) { Shi = "山田", Mei = "太郎" });
            var request = new DoCmdRequest();
            request.SetCommonDataBody(data);

            // A null parameter is accepted here because CreateTarget reads no anchor key.
            var response = service.DoCmd("Anchor/CreateTarget", null, request);

            Assert.Equal("CreateTarget", service.Called);
            Assert.Equal("山田　太郎", service.CommonData.KanyosyaList[0].Name);
            Assert.Equal(ResponseStatus.Success, response.Status);
        }

        [Fact]
        public void OtherCommandsGoToDoCmdImplAndUnknownAnchorCommandsAreNotSupported()
        {
            var service = new RecordingDoCmdService();

            service.DoCmd("Box/Select", new DoCmdParameter(), new DoCmdRequest());
            Assert.Equal("Impl:Box/Select", service.Called);

            var parameter = AnchorParameter(new ExternalAnchor("JALBEVIK", "jiken", "jikenid:7"));
            // An Anchor/ path that has no handler does not fall through to DoCmdImpl; it answers
            // NotSupport with an exception body whose message names the command.
            var response = service.DoCmd("Anchor/Print", parameter, null);
            Assert.Equal(ResponseStatus.NotSupport, response.Status);
            Assert.Contains("Print", response.GetExceptionBody().Message);
        }

        [Fact]
        public void AnAnchorCommandWithoutItsAnchorKeyFailsBeforeTheHandler()
        {
            var service = new RecordingDoCmdService();

            // The exception comes from looking up the missing anchor key, and Called stays null,
            // which shows the handler never ran.
            Assert.Throws<KeyNotFoundException>(() => service.DoCmd("Anchor/DeleteTarget", new DoCmdParameter(), null));
            Assert.Null(service.Called);
        }
    }
}

// The scene and prefab table entries of the login screens.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>A no-argument method wired to an input field's end edit (Unity's inspector allows it): a static relay closed over the target, which clones keep.</summary>
        static void EndEdit(InputField field, object target, string relay)
        {
            // Finds the private static relay by name and binds its first parameter to target,
            // turning a (RealNameManager, string) method into a UnityAction<string>. For example,
            // EndEdit(rn.nameInput, rn, "NameEnd") makes each end edit call NameEnd(rn, text),
            // which calls rn.OnNameEndEdit(). A misspelt relay name gives a null method, and
            // CreateDelegate then throws.
            MethodInfo m = typeof(Scenes).GetMethod(relay, BindingFlags.NonPublic | BindingFlags.Static);
            field.onEndEdit.AddListener((UnityAction<string>)Delegate.CreateDelegate(typeof(UnityAction<string>), target, m));
        }
        /// <summary>
        /// Both relays ignore the edited text; only the bound target matters.
        /// </summary>
        static void NameEnd(RealNameManager m, string s) { m.OnNameEndEdit(); }
        static void NumEnd(RealNameManager m, string s) { m.OnNumEndEdit(); }

        /// <summary>
        /// Shared by the login and binding prefabs, which differ only in the login button's label.
        /// </summary>
        static void MobileForm(GameObject go, string label)
        {
            MobileLogin ml = go.AddComponent<MobileLogin>();
            // The verify button is wired to onClickCaptcha and given an Image, and its Text child
            // gets the label.
            Press(ml.btnVerify, ml.onClickCaptcha).gameObject.AddComponent<Image>();
            ml.btnVerify.transform.Find("Text").gameObject.AddComponent<Text>().text = "获取验证码";
            ml.countdown.AddComponent<Text>();
            ml.countdown.SetActive(false);
            // These end-edit listeners are what the type command fires after filling the mobile
            // and captcha fields.
            ml.inputMobile.onEndEdit.AddListener(ml.MobileInputEnd);
            ml.inputCaptcha.onEndEdit.AddListener(ml.CaptchaInputEnd);
            // btnLogin is wired first; then the login text is moved under it, keeping its local
            // layout, and given the label.
            ml.btnLoginText.transform.SetParent(Press(go.transform.Find("btnLogin").gameObject, ml.onMobileLogin).transform, false);
            ml.btnLoginText.text = label;
        }

        static void RegisterLogin()
        {
            Add("LoginScene", camera =>
            {
                GameObject root = Root("LoginBehaviour", typeof(Canvas), typeof(LoginBehaviour), typeof(Share));
                LoginBehaviour lb = root.GetComponent<LoginBehaviour>();
                Transform box = lb.btnContainer.transform;
                // The login buttons and the joint-operation group are gathered under btnContainer,
                // and the two joint-operation buttons then go under that group.
                foreach (GameObject b in new[] { lb.btnWeixin, lb.btnQQ, lb.btnMobile, lb.btnGuest, lb.btnGuest2, lb.btnOld, lb.goJointOperation }) b.transform.SetParent(box, false);
                lb.btnMobileJo.transform.SetParent(lb.goJointOperation.transform, false);
                lb.btnJointOperation.transform.SetParent(lb.goJointOperation.transform, false);
                Press(lb.btnWeixin, lb.onClickWeixin);
                Press(lb.btnQQ, lb.onClickQQ);
                // The two mobile buttons run the same one-click handler; btnStartLearning, further
                // down, runs onClickMobile instead.
                Press(lb.btnMobile, lb.onOneClickMobile);
                Press(lb.btnMobileJo, lb.onOneClickMobile);
                Press(lb.btnOld, lb.onSwitchMobile);
                Press(lb.btnGuest, lb.onClickGuest);
                Press(lb.btnGuest2, lb.onClickGuest);
                Press(lb.btnJointOperation.gameObject, lb.ClickJointOperation);
                Press(lb.btnStartLearning, lb.onClickMobile);
                // protocolBtn already exposes onClick, so its listener is added directly rather
                // than through Press.
                lb.protocolBtn.onClick.AddListener(lb.SetProtocolIndex);
                Press(root.transform.Find("btnProtocol").gameObject, lb.ClickProtocol);
                Press(root.transform.Find("btnVideo").gameObject, lb.ClickVideo);
                Press(root.transform.Find("btnService").gameObject, lb.OnCallCustomerServiceBtn);
                Press(root.transform.Find("btnShare").gameObject, lb.OnShareBtn);
                lb.panel.AddComponent<Image>();
                lb.BindingBackBtn.AddComponent<Button>();
                // These objects start hidden but are wired above, so their handlers work once
                // something shows them.
                foreach (GameObject g in new[] { lb.btnGuest, lb.btnGuest2, lb.btnMobileJo, lb.panel, lb.BindingBackBtn }) g.SetActive(false);
                lb.loginTips.AddComponent<Text>().text = "欢迎回来";
                // The login background clip is loaded from Resources and set to loop.
                lb.audio.clip = Resources.Load<AudioClip>("Audios/Login/login_bg");
                lb.audio.loop = true;
            });

            EngineHost.Prefabs["Prefabs/Mobile/mobileLogin"] = go => MobileForm(go, "登录");
            EngineHost.Prefabs["Prefabs/Mobile/mobileBinding"] = go => MobileForm(go, "绑定");
            EngineHost.Prefabs["Prefabs/RealName/realNamePrefabsLogin"] = go =>
            {
                RealNameManager rn = go.AddComponent<RealNameManager>();
                EndEdit(rn.nameInput, rn, "NameEnd");
                EndEdit(rn.numInput, rn, "NumEnd");
                rn.protocolSelectState.onClick.AddListener(rn.OnSelectState);
                rn.protocolBtn.onClick.AddListener(rn.OnProtocolBtn);
                // Confirm calls the login variant, OnConfirmBtnLogin.
                rn.confirmBtn.onClick.AddListener(rn.OnConfirmBtnLogin);
                Press(go.transform.Find("btnRealNameCancel").gameObject, rn.OnCancelBtn);
                rn.tips.transform.Find("textTitle").gameObject.AddComponent<Text>().text = "提示";
                Press(rn.tips.transform.Find("btnTips").gameObject, rn.OnTipsBtn);
                rn.tips.transform.Find("textTips").gameObject.AddComponent<Text>();
                // The tips box is hidden only after its title, button and text have been set up.
                rn.tips.SetActive(false);
            };
            EngineHost.Prefabs["Prefabs/Login/Protocol1"] = go =>
            {
                ProtocolOne p = go.AddComponent<ProtocolOne>();
                Press(go.transform.Find("btnAgree").gameObject, p.OnClickConfirm);
                Press(go.transform.Find("btnDisagree").gameObject, p.OnClickCancel);
            };
            EngineHost.Prefabs["Prefabs/Login/OpenVideo"] = go =>
            {
                OpenVideoBehaviour v = go.AddComponent<OpenVideoBehaviour>();
                Press(go.transform.Find("btnCloseVideo").gameObject, v.ClickClose);
            };
        }
    }
}

// The scene and prefab table entries of the vip screens.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterVip()
        {
            Add("VipScene", camera =>
            {
                // The audio source gets a root object of its own, created before the vip canvas.
                Root("Audio Source", typeof(AudioSource));
                // VipScene builds one canvas root and then finds every button by its path under
                // that root.
                GameObject root = Root("VipOpenControl", typeof(Canvas), typeof(VipOpenControl));
                VipOpenControl vip = root.GetComponent<VipOpenControl>();
                // The ScrollRect is added when the scene is built, and its content is set to the
                // Viewport/Content child beneath it.
                ScrollRect scroll = root.transform.Find("Scroll View").gameObject.AddComponent<ScrollRect>();
                scroll.content = (RectTransform)root.transform.Find("Scroll View/Viewport/Content");
                // The opened marks and discount images start hidden until the controller shows
                // them.
                Inactive(root, "monthOpened", "quarterOpened", "permanentOpened", "imgDiscountLeft", "imgDiscountRight");
                Btn(root, "btnBack", vip.ClickBack);
                // The buy buttons sit under commodityBottom; left passes 0 and right passes 1 to
                // ClickPayment.
                Btn(root, "commodityBottom/btnBuyLeft", () => vip.ClickPayment(0));
                Btn(root, "commodityBottom/btnBuyRight", () => vip.ClickPayment(1));
                Btn(root, "btnExchangeCode", vip.ExchangeClick);
                Btn(root, "btnResumePurchase", vip.ClickRestore);
                Btn(root, "btnWhattobuy", vip.ClickWhattobuy);
                Btn(root, "btnService", vip.OnCallCustomerServiceBtn);
                Btn(root, "imgLinkTop", vip.GoGiftScene);
            });
            Add("GiftScene", camera =>
            {
                // The four components are created on the same root, so the three lookups below
                // return these instances and hand them to GiftCtl.
                GameObject root = Root("GiftCtl", typeof(Canvas), typeof(GiftCtl), typeof(VerticalShareCtl), typeof(Share));
                GiftCtl gift = root.GetComponent<GiftCtl>();
                gift.vsCtl = root.GetComponent<VerticalShareCtl>();
                gift.share = root.GetComponent<Share>();
                // camera is the Main Camera object that Add creates for every scene; its Camera
                // component is handed to the gift controller.
                gift.m_camera = camera.GetComponent<Camera>();
            });
            Add("ActivityListScene", camera =>
            {
                GameObject root = Root("VipActivityList", typeof(Canvas), typeof(VipActivityList));
                VipActivityList list = root.GetComponent<VipActivityList>();
                // UIHorizontal is added to the activityList child, and its content is set to that
                // child's Viewport/Content.
                list.activityList = root.transform.Find("activityList").gameObject.AddComponent<UIHorizontal>();
                list.activityList.content = (RectTransform)root.transform.Find("activityList/Viewport/Content");
                Btn(root, "btnClose", list.ClickClose);
            });
            // Activity items get an Image and a Button but no listener here.
            EngineHost.Prefabs["Prefabs/Activity/ActivityItem"] = go => { go.AddComponent<Image>(); go.AddComponent<Button>(); };
            EngineHost.Prefabs["Prefabs/Vip/PaymentAndroid"] = go =>
            {
                // The payment popup wires its three method buttons, pay and close, and hides the
                // three selection marks.
                PaymentAndroid pay = go.AddComponent<PaymentAndroid>();
                Btn(go, "btnWeixin", pay.WxPayClick);
                Btn(go, "btnAlipay", pay.AlipayPayClick);
                Btn(go, "btnScanWechat", pay.ScanWechatClick);
                Btn(go, "btnPay", pay.ClickPay);
                Btn(go, "btnPayClose", pay.CloseClick);
                // No payment method is shown as selected when the popup first opens.
                Inactive(go, "SelectedWeixin", "SelectedAliPay", "SelectedScan");
            };
            EngineHost.Prefabs["Prefabs/Vip/PaymentScan"] = go =>
            {
                PaymentScanWechat scan = go.AddComponent<PaymentScanWechat>();
                // The QR code child gets only an Image; nothing here assigns it a sprite.
                go.transform.Find("imgQrcode").gameObject.AddComponent<Image>();
                Btn(go, "btnCheckPay", scan.CheckPay);
                Btn(go, "btnScanClose", scan.CloseClick);
            };
            EngineHost.Prefabs["Prefabs/Vip/BindngPhone"] = go =>
            {
                BindingPhone bind = go.AddComponent<BindingPhone>();
                // btnCode gets its Button through a direct AddComponent instead of Btn, so Btn's
                // reuse of an existing Button does not apply to it.
                go.transform.Find("btnCode").gameObject.AddComponent<Button>().onClick.AddListener(bind.onClickCaptcha);
                Btn(go, "btnBind", bind.BingingPhoneClick);
                Btn(go, "btnBindClose", bind.CloseClick);
                // The countdown text starts hidden.
                Inactive(go, "textCountdown");
            };
            EngineHost.Prefabs["Prefabs/Vip/ExchangeCode"] = go =>
            {
                ConversionCode code = go.AddComponent<ConversionCode>();
                // The input field is set to draw its text through the controller's textField.
                code.textInputField.textComponent = code.textField;
                Btn(go, "btnFinish", code.FinishClick);
                Btn(go, "btnCodeClose", code.ClooseClick);
            };
            EngineHost.Prefabs["Prefabs/Vip/PaymentNotice"] = go =>
            {
                PaymentNotice notice = go.AddComponent<PaymentNotice>();
                Btn(go, "btnNoticeClose", notice.CloseClick);
                // The two links become buttons added directly to the named children.
                go.transform.Find("linkPrivacyPolicy").gameObject.AddComponent<Button>().onClick.AddListener(notice.LinkPrivacyPolicy);
                go.transform.Find("linkServiceAgreement").gameObject.AddComponent<Button>().onClick.AddListener(notice.LinkServiceAgreement);
            };
            EngineHost.Prefabs["Prefabs/Vip/VipProduct"] = go =>
            {
                VipDialogProduct d = go.AddComponent<VipDialogProduct>();
                // The confirm and close images become the clickable buttons of this dialog.
                d.imgBtnConfirm.gameObject.AddComponent<Button>().onClick.AddListener(d.ClickConfirm);
                d.imgBtnClose.gameObject.AddComponent<Button>().onClick.AddListener(d.ClickClose);
            };
            EngineHost.Prefabs["Prefabs/Vip/VipWelfare"] = go =>
            {
                VipDialogWelfare d = go.AddComponent<VipDialogWelfare>();
                // The welfare dialog is wired the same way as the product dialog.
                d.imgBtnConfirm.gameObject.AddComponent<Button>().onClick.AddListener(d.ClickConfirm);
                d.imgBtnClose.gameObject.AddComponent<Button>().onClick.AddListener(d.ClickClose);
            };
            EngineHost.Prefabs["Prefabs/Vip/VipCloseTip"] = go =>
            {
                VipDialogCloseTip tip = go.AddComponent<VipDialogCloseTip>();
                // Both check objects get an ObjectShake component.
                tip.checkPriceOff.gameObject.AddComponent<ObjectShake>();
                tip.checkProductOff.gameObject.AddComponent<ObjectShake>();
                tip.imgBtnConfirm.gameObject.AddComponent<Button>().onClick.AddListener(tip.ClickConfirm);
                tip.imgBtnClose.gameObject.AddComponent<Button>().onClick.AddListener(tip.ClickClose);
                // The on-state checks start hidden.
                Inactive(go, "checkPriceOn", "checkProductOn");
            };
        }
    }
}

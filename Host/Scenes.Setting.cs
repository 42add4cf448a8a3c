// The scene and prefab table entries of the setting screens (SettingScene, ProgressScene, their popups, the rest screen).
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>A Button on an existing object (e.g. one a serialized field names) calling the action, as the inspector wires it.</summary>
        static void On(Component c, UnityAction action) { c.gameObject.AddComponent<Button>().onClick.AddListener(action); }
        static void OnButton(Button b, UnityAction action) { b.onClick.AddListener(action); }

        static void RegisterSetting()
        {
            Add("SettingScene", camera =>
            {
                GameObject root = Root("UIsettingManager", typeof(Canvas), typeof(UIsettingManager));
                UIsettingManager m = root.GetComponent<UIsettingManager>();
                UserInfoCtrl u = m.userInfoCtrl.gameObject.AddComponent<UserInfoCtrl>();
                LearningSettingCtrl l = m.learningSettingCtrl.gameObject.AddComponent<LearningSettingCtrl>();
                CustomerserviceCtrl cs = m.customerServicebg.gameObject.AddComponent<CustomerserviceCtrl>();
                u.panel.SetActive(false);
                u.panel = m.panel;
                Inactive(root, "learningSettingCtrl", "wbgl", "wbgc", "customerServicebg", "panel", "cusCloseBtn");
                OnButton(m.userInfoBtn, m.OnUserinfoBtn);
                OnButton(m.learningSettingBtn, m.OnLearningSettingBtn);
                Btn(root, "customerServiceBtn", m.OnCustomerServiceBtn);
                Btn(root, "btnBack", m.OnGotoMainScene);
                Btn(root, "btnExit", m.OnExitBtn);
                Btn(root, "btnProgress", m.OnGotoStudyProgressScene);
                Btn(m.customerServicebg.gameObject, "btnCallService", cs.OnCallCustomerServiceBtn);
                On(u.babyavatarRight, u.OnBabyAvatarBtn);
                Btn(u.gameObject, "btnSex", u.OnBabySexBtn);
                Btn(u.gameObject, "btnAge", u.OnbabyAgeBtn);
                OnButton(u.realNameBtn, u.OnRealNameBtn);
                u.realNameBtn.enabled = false;
                u.realNameBtn.transform.GetChild(0).GetComponent<Text>().text = "已认证";
                u.BabyNameInput.onEndEdit.AddListener(s => u.OnBabyNameEndEdit());
                u.PostNameInput.onEndEdit.AddListener(s => u.OnPostNameEndEdit());
                u.PostAddressInput.onEndEdit.AddListener(s => u.OnPostAddressEndEdit());
                l.timeslider.maxValue = 4;
                ((RectTransform)l.timeslider.transform).sizeDelta = new Vector2(100, 40);
                l.timeslider.onValueChanged.AddListener(v => l.OnLearningTimeChanged());
                OnButton(l.passFBtn, () => l.OnPassTeachingBtn(0));
                OnButton(l.passUBtn, () => l.OnPassTeachingBtn(1));
                OnButton(l.passBtn, () => l.OnPassTeachingBtn(2));
                On(l.limitBtn1Img, () => l.OnLevelLimitBtn(1));
                On(l.limitBtn2Img, () => l.OnLevelLimitBtn(2));
                On(l.limitBtn3Img, () => l.OnLevelLimitBtn(0));
                OnButton(l.parentBtn, l.OnDLCheckBtn);
                OnButton(l.freemodeBtn, l.OnFreeModeBtn);
                OnButton(l.bgAudioBtn, l.OnBgAudioBtn);
                OnButton(l.effectAudioBtn, l.OnEffectAudioBtn);
                Btn(l.gameObject, "btnDownload4G", l.OnDLAutoBtn);
                Btn(l.gameObject, "btnReset", l.OnResetBtn);
                Btn(l.gameObject, "btnCache", l.OnCacheSetting);
                Btn(l.gameObject, "btnProtocolCenter", l.OnProtocolCenter);
            });
            Add("ProgressScene", camera =>
            {
                GameObject root = Root("LearningProgressMain", typeof(Canvas), typeof(LearningProgressMain));
                LearningProgressMain p = root.GetComponent<LearningProgressMain>();
                p.progressSlider.onValueChanged.AddListener(p.OnSliderHandler);
                Btn(root, "btnBack", p.OnBackBtn);
                Btn(root, "btnShare", p.OnShareBtn);
            });
            EngineHost.Prefabs["Prefabs/Setting/avatarSelectCtrl"] = go =>
            {
                AvatarSelectCtrl a = go.AddComponent<AvatarSelectCtrl>();
                Btn(go, "btnClose", a.OnBtnClose);
                Btn(go, "btnCustom", a.OnCustomAvatarBtn);
            };
            EngineHost.Prefabs["Prefabs/Setting/avatarBtnItem"] = go =>
            {
                UIImgItem item = go.AddComponent<UIImgItem>();
                On(item, item.OnSelectBtn);
                go.transform.Find("avatar").gameObject.AddComponent<CircleImage>();
                Inactive(go, "selected");
            };
            EngineHost.Prefabs["Prefabs/Setting/sexSelectCtrl"] = go =>
            {
                SexSelectCtrl s = go.AddComponent<SexSelectCtrl>();
                Inactive(go, "boyImage", "girlImage");
                Btn(go, "btnConfirm", s.OnConfirmBtn);
                Btn(go, "btnClose", s.OnCloseBtn);
            };
            EngineHost.Prefabs["Prefabs/Setting/ageSelectCtrl"] = go =>
            {
                AgeSelectCtrl a = go.AddComponent<AgeSelectCtrl>();
                ScrollRect scroll = a.PickCusView.GetComponent<ScrollRect>();
                scroll.content = (RectTransform)a.PickCusView.transform.Find("Viewport/Content");
                scroll.content.sizeDelta = new Vector2(100, 390);
                for (int i = 0; i < a.PickCusView.textList.Count; i++) { a.PickCusView.textList[i].text = (i + 1) + "岁"; a.PickCusView.textList[i].transform.SetParent(scroll.content, false); }
                Btn(go, "btnConfirm", a.OnConfirmBtn);
                Btn(go, "btnClose", a.OnCloseBtn);
            };
            EngineHost.Prefabs["Prefabs/RealName/realNamePrefabs"] = go =>
            {
                RealNameManager r = go.AddComponent<RealNameManager>();
                r.tips.transform.Find("bg"); r.tips.transform.Find("title"); r.tips.transform.Find("msg").gameObject.AddComponent<Text>();
                r.tips.SetActive(false);
                OnButton(r.confirmBtn, r.OnConfirmBtn);
                OnButton(r.protocolSelectState, r.OnSelectState);
                OnButton(r.protocolBtn, r.OnProtocolBtn);
                Btn(r.tips, "btnTips", r.OnTipsBtn);
                Btn(go, "btnCancel", r.OnCancelBtn);
            };
            EngineHost.Prefabs["Prefabs/Setting/cacheManager"] = go =>
            {
                UICacheManager c = go.AddComponent<UICacheManager>();
                On(c.fishItem, c.fishItem.OnClearAllCacheFish);
                Btn(go, "btnClose", c.OnCloseBtn);
            };
            EngineHost.Prefabs["Prefabs/Setting/cacheItem"] = go => { UICacheItem c = go.AddComponent<UICacheItem>(); OnButton(c.delBtn, c.OnDelBtn); };
            EngineHost.Prefabs["Prefabs/Setting/cacheItemMath"] = go => { CacheItemMath c = go.AddComponent<CacheItemMath>(); OnButton(c.delBtn, c.OnDelBtn); };
            EngineHost.Prefabs["Prefabs/Setting/protocolCenter"] = go =>
            {
                ProtocolCenter p = go.AddComponent<ProtocolCenter>();
                Btn(go, "btnService", p.OnUserInfoBtn);
                Btn(go, "btnPrivacy", p.OnProtocolBtn1);
                Btn(go, "btnAgreement", p.OnProtocolBtn2);
                Btn(go, "btnChildPrivacy", p.OnProtocolBtn3);
                Btn(go, "btnClose", p.OnBtnClose);
            };
            EngineHost.Prefabs.TryAdd("Prefabs/Setting/SettingWebService", go => Btn(go, "btnClose", go.AddComponent<UISettingWebService>().ClickClose));
            EngineHost.Prefabs.TryAdd("Prefabs/Login/ProtocolWebView", go => Btn(go, "btnClose", go.AddComponent<ProtocolWebView>().ClickClose));
            EngineHost.Prefabs["Prefabs/Progress/progressItem"] = go => Inactive(go.AddComponent<ProgressItem>().gameObject, "starLight");
            EngineHost.Prefabs["Prefabs/Common/Rest"] = go => On(go.AddComponent<RestBehaviour>(), go.GetComponent<RestBehaviour>().OnClickCancel);
        }
    }
}

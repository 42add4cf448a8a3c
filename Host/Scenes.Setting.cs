// The scene and prefab table entries of the setting screens (SettingScene, ProgressScene, their popups, the rest screen).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterSetting()
        {
            // SettingScene puts the manager on a new canvas root, adds the three sub-controllers
            // onto objects the manager already references, and only then wires buttons, because
            // the wiring reads fields of those controllers.
            Add("SettingScene", camera =>
            {
                GameObject root = Root("UIsettingManager", typeof(Canvas), typeof(UIsettingManager));
                UIsettingManager m = root.GetComponent<UIsettingManager>();
                // AddComponent returns the new controller, and its serialized fields are read
                // right after (u.panel, u.realNameBtn and so on), so each must be added before any
                // line that uses it.
                UserInfoCtrl u = m.userInfoCtrl.gameObject.AddComponent<UserInfoCtrl>();
                LearningSettingCtrl l = m.learningSettingCtrl.gameObject.AddComponent<LearningSettingCtrl>();
                CustomerserviceCtrl cs = m.customerServicebg.gameObject.AddComponent<CustomerserviceCtrl>();
                // The controller's own panel is hidden first, then its field is pointed at the
                // manager's panel, so later code on u acts on the shared panel instead.
                u.panel.SetActive(false);
                u.panel = m.panel;
                // These children start inactive until the code shows them; Find returns null for a
                // missing path, so a misspelt name throws when .gameObject is read.
                Inactive(root, "learningSettingCtrl", "wbgl", "wbgc", "customerServicebg", "panel", "cusCloseBtn");
                // Press wires an object the controller already holds, while Btn looks up a child
                // by path under the given parent.
                Press(m.userInfoBtn.gameObject, m.OnUserinfoBtn);
                Press(m.learningSettingBtn.gameObject, m.OnLearningSettingBtn);
                Btn(root, "customerServiceBtn", m.OnCustomerServiceBtn);
                Btn(root, "btnBack", m.OnGotoMainScene);
                Btn(root, "btnExit", m.OnExitBtn);
                Btn(root, "btnProgress", m.OnGotoStudyProgressScene);
                // The call button is looked up under the customer-service background, not under
                // root, so its path is relative to that object.
                Btn(m.customerServicebg.gameObject, "btnCallService", cs.OnCallCustomerServiceBtn);
                Press(u.babyavatarRight.gameObject, u.OnBabyAvatarBtn);
                Btn(u.gameObject, "btnSex", u.OnBabySexBtn);
                Btn(u.gameObject, "btnAge", u.OnbabyAgeBtn);
                Press(u.realNameBtn.gameObject, u.OnRealNameBtn);
                // The real-name button keeps its listener but is disabled, and its first child's
                // Text gets a fixed label, so it shows as done and no longer takes clicks.
                u.realNameBtn.enabled = false;
                u.realNameBtn.transform.GetChild(0).GetComponent<Text>().text = "已认证";
                // onEndEdit passes the edited string, but it is dropped here because the three
                // handlers take no argument.
                u.BabyNameInput.onEndEdit.AddListener(s => u.OnBabyNameEndEdit());
                u.PostNameInput.onEndEdit.AddListener(s => u.OnPostNameEndEdit());
                u.PostAddressInput.onEndEdit.AddListener(s => u.OnPostAddressEndEdit());
                // Only the maximum is set, so the slider runs from its existing minimum up to 4.
                l.timeslider.maxValue = 4;
                ((RectTransform)l.timeslider.transform).sizeDelta = new Vector2(100, 40);
                // The slider's new value is dropped as well; OnLearningTimeChanged is called
                // without it.
                l.timeslider.onValueChanged.AddListener(v => l.OnLearningTimeChanged());
                Press(l.passFBtn.gameObject, () => l.OnPassTeachingBtn(0));
                Press(l.passUBtn.gameObject, () => l.OnPassTeachingBtn(1));
                Press(l.passBtn.gameObject, () => l.OnPassTeachingBtn(2));
                // The arguments do not follow the button numbers: limit buttons 1 and 2 pass 1 and
                // 2, but button 3 passes 0.
                Press(l.limitBtn1Img.gameObject, () => l.OnLevelLimitBtn(1));
                Press(l.limitBtn2Img.gameObject, () => l.OnLevelLimitBtn(2));
                Press(l.limitBtn3Img.gameObject, () => l.OnLevelLimitBtn(0));
                Press(l.parentBtn.gameObject, l.OnDLCheckBtn);
                Press(l.freemodeBtn.gameObject, l.OnFreeModeBtn);
                Press(l.bgAudioBtn.gameObject, l.OnBgAudioBtn);
                Press(l.effectAudioBtn.gameObject, l.OnEffectAudioBtn);
                Btn(l.gameObject, "btnDownload4G", l.OnDLAutoBtn);
                Btn(l.gameObject, "btnReset", l.OnResetBtn);
                Btn(l.gameObject, "btnCache", l.OnCacheSetting);
                Btn(l.gameObject, "btnProtocolCenter", l.OnProtocolCenter);
            });
            Add("ProgressScene", camera =>
            {
                GameObject root = Root("LearningProgressMain", typeof(Canvas), typeof(LearningProgressMain));
                LearningProgressMain p = root.GetComponent<LearningProgressMain>();
                // The slider's float is passed straight through, because OnSliderHandler is added
                // as a method group.
                p.progressSlider.onValueChanged.AddListener(p.OnSliderHandler);
                Btn(root, "btnBack", p.OnBackBtn);
                Btn(root, "btnShare", p.OnShareBtn);
            });
            // Each prefab entry maps a resource path to a builder that takes the prefab's
            // GameObject and adds its controller and buttons.
            EngineHost.Prefabs["Prefabs/Setting/avatarSelectCtrl"] = go =>
            {
                AvatarSelectCtrl a = go.AddComponent<AvatarSelectCtrl>();
                Btn(go, "btnClose", a.OnBtnClose);
                Btn(go, "btnCustom", a.OnCustomAvatarBtn);
            };
            EngineHost.Prefabs["Prefabs/Setting/avatarBtnItem"] = go =>
            {
                UIImgItem item = go.AddComponent<UIImgItem>();
                Press(item.gameObject, item.OnSelectBtn);
                // Only the child named avatar gets the CircleImage; the selected mark starts
                // hidden.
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
                // The ScrollRect's content is set by path to Viewport/Content and sized to 100 by
                // 390.
                ScrollRect scroll = a.PickCusView.GetComponent<ScrollRect>();
                scroll.content = (RectTransform)a.PickCusView.transform.Find("Viewport/Content");
                scroll.content.sizeDelta = new Vector2(100, 390);
                // Each text gets its index plus one and a fixed suffix, so a list of three reads
                // 1, 2, 3, and is moved under the content with local layout kept
                // (worldPositionStays is false).
                for (int i = 0; i < a.PickCusView.textList.Count; i++) { a.PickCusView.textList[i].text = (i + 1) + "岁"; a.PickCusView.textList[i].transform.SetParent(scroll.content, false); }
                Btn(go, "btnConfirm", a.OnConfirmBtn);
                Btn(go, "btnClose", a.OnCloseBtn);
            };
            EngineHost.Prefabs["Prefabs/RealName/realNamePrefabs"] = go =>
            {
                RealNameManager r = go.AddComponent<RealNameManager>();
                EndEdit(r.nameInput, r, "NameEnd");
                EndEdit(r.numInput, r, "NumEnd");
                // Of the three tip children, only msg gets a component: a Text.
                r.tips.transform.Find("bg"); r.tips.transform.Find("title"); r.tips.transform.Find("msg").gameObject.AddComponent<Text>();
                r.tips.SetActive(false);
                Press(r.confirmBtn.gameObject, r.OnConfirmBtn);
                Press(r.protocolSelectState.gameObject, r.OnSelectState);
                Press(r.protocolBtn.gameObject, r.OnProtocolBtn);
                // The tips button is found under the tips object, not under the prefab root.
                Btn(r.tips, "btnTips", r.OnTipsBtn);
                Btn(go, "btnCancel", r.OnCancelBtn);
            };
            EngineHost.Prefabs["Prefabs/Setting/cacheManager"] = go =>
            {
                UICacheManager c = go.AddComponent<UICacheManager>();
                // The clear action is the fish item's own method, not the cache manager's.
                Press(c.fishItem.gameObject, c.fishItem.OnClearAllCacheFish);
                Btn(go, "btnClose", c.OnCloseBtn);
            };
            EngineHost.Prefabs["Prefabs/Setting/cacheItem"] = go => { UICacheItem c = go.AddComponent<UICacheItem>(); Press(c.delBtn.gameObject, c.OnDelBtn); };
            EngineHost.Prefabs["Prefabs/Setting/cacheItemMath"] = go => { CacheItemMath c = go.AddComponent<CacheItemMath>(); Press(c.delBtn.gameObject, c.OnDelBtn); };
            EngineHost.Prefabs["Prefabs/Setting/protocolCenter"] = go =>
            {
                ProtocolCenter p = go.AddComponent<ProtocolCenter>();
                Btn(go, "btnService", p.OnUserInfoBtn);
                Btn(go, "btnPrivacy", p.OnProtocolBtn1);
                Btn(go, "btnAgreement", p.OnProtocolBtn2);
                Btn(go, "btnChildPrivacy", p.OnProtocolBtn3);
                Btn(go, "btnClose", p.OnBtnClose);
            };
            // TryAdd keeps a builder already in the table for this key, whereas the indexer lines
            // replace one; Register clears the table first, so this only matters when an earlier
            // Register step in the same pass added the key.
            EngineHost.Prefabs.TryAdd("Prefabs/Setting/SettingWebService", go => Btn(go, "btnClose", go.AddComponent<UISettingWebService>().ClickClose));
            EngineHost.Prefabs.TryAdd("Prefabs/Login/ProtocolWebView", go => Btn(go, "btnClose", go.AddComponent<ProtocolWebView>().ClickClose));
            // AddComponent returns the item, and its gameObject is the prefab root, so starLight
            // is looked up under the root.
            EngineHost.Prefabs["Prefabs/Progress/progressItem"] = go => Inactive(go.AddComponent<ProgressItem>().gameObject, "starLight");
            // The whole prefab root is the button; a press calls the rest screen's cancel.
            EngineHost.Prefabs["Prefabs/Common/Rest"] = go => Press(go, go.AddComponent<RestBehaviour>().OnClickCancel);
        }
    }
}

/*
 * Real-name verification form: the end-edit handlers check the name (non-empty) and the ID number
 * (18 characters) and store them, the agreement choice is kept in PlayerPrefs, and the confirm
 * buttons post the details through UserDal. Every result and error is shown in one tips panel, and
 * tipsIndex decides its button: 0 hides the panel, 1 calls postCallback, 2 hands the stored login
 * result to loginCallback, and after 1 or 2 the form is destroyed. OnConfirmBtnLogin picks the
 * "login", "binding" or "onelogin" request by moduleName.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class RealNameManager : MonoBehaviour
{
    public Sprite selectOn;
    public Sprite selectOff;
    public Button protocolSelectState;
    public InputField nameInput;
    public InputField numInput;
    public Button protocolBtn;
    public Button confirmBtn;
    public GameObject tips;
    public Action postCallback;
    public Action<bool, string, UserInfo> loginCallback;

    public string moduleName;

    /// <summary>
    /// Set once a valid value is entered; a later invalid edit shows the tip but leaves the flag
    /// and the stored value as they were.
    /// </summary>
    private bool nameIsOk;
    private bool numIsOk;
    /// <summary>
    /// Every error path resets this to 0, so dismissing an error tip only hides the panel.
    /// </summary>
    private int tipsIndex;

    //RN上传后返回值
    private bool tempIsok;
    /// <summary>
    /// Hold the result parsed after a verified login, binding or onelogin request until OnTipsBtn
    /// forwards it to loginCallback.
    /// </summary>
    private string tempMsg;
    private string tempName;
    private string tempNum;

    /// <summary>
    /// Set by the caller before OnConfirmBtnLogin: login sends mobile and captcha, binding adds
    /// tempLoginType and tempSnsInfo, and onelogin sends only tempToken with the name and number.
    /// </summary>
    public string tempMobile;
    public string tempCaptcha;
    public string tempSnsInfo;
    public string tempToken;

    public UserService.LoginType tempLoginType;

    private UserInfo tempInfo;

    private UserDal dal;
    void Start()
    {
        nameIsOk = false;
        numIsOk = false;
        tipsIndex = 0;
        // dal exists only after Start, so the confirm buttons depend on Start having run.
        dal = new UserDal();
    }

    public void OnNameEndEdit()
    {
        // Only an empty field is rejected; a name made of spaces passes.
        if (string.IsNullOrEmpty(nameInput.text))
        {
            tips.SetActive(true);
            // GetChild(2) of the tips panel holds the message Text; every message in this class
            // goes there.
            tips.transform.GetChild(2).GetComponent<Text>().text = "请正确输入姓名！";
            tipsIndex = 0;
        }
        else {
            tempName = nameInput.text;
            nameIsOk = true;
        }
    }

    public void OnNumEndEdit()
    {
        // Only the length is checked: any 18 characters pass, digits or not.
        if (numInput.text.Length != 18)
        {
            tips.SetActive(true);
            tips.transform.GetChild(2).GetComponent<Text>().text = "请正确输入18位身份证号！";
            tipsIndex = 0;
        }else
        {
            tempNum = numInput.text;
            numIsOk = true;
        }
    }

    public void OnSelectState()
    {
        // A missing key reads as 0, so the first press turns the agreement on; the value persists
        // in PlayerPrefs across sessions.
        if (PlayerPrefs.GetInt(UserDefaultKey.ProtocolIndex,0) == 0)
        {
            PlayerPrefs.SetInt(UserDefaultKey.ProtocolIndex,1);
            protocolSelectState.image.sprite = selectOn;
        }
        else
        {
            PlayerPrefs.SetInt(UserDefaultKey.ProtocolIndex, 0);
            protocolSelectState.image.sprite = selectOff;
        }
    }
    public void OnProtocolBtn()
    {
        // WaitForSeconds follows Time.timeScale, so the dialog opens after half a second of scaled
        // time.
        StartCoroutine(FadeProtocol(0.5f));

    }

    IEnumerator FadeProtocol(float time)
    {
        yield return new WaitForSeconds(time);
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Login/Protocol1"));
        obj.transform.parent = gameObject.transform.parent;
        RectTransform rtr = obj.GetComponent<RectTransform>();
        // Zero offsets match the dialog to its anchors before it is moved 22 units up.
        rtr.offsetMin = new Vector2(0, 0);
        rtr.offsetMax = new Vector2(0, 0);
        obj.transform.localPosition = new Vector3(0, 22f, 0);

        obj.transform.localScale = Vector3.one;
        ProtocolOne protocolDialog = obj.GetComponent<ProtocolOne>();
        // Cancel turns the stored agreement flag off and confirm turns it on; this is the same
        // flag OnSelectState toggles.
        protocolDialog.actionCancel = ProtocolWebViewClose;
        protocolDialog.actionConfirm = ProtocolWebViewConfirm;
    }

    private void ProtocolWebViewClose()
    {
        protocolSelectState.image.sprite = selectOff;
        PlayerPrefs.SetInt(UserDefaultKey.ProtocolIndex, 0);
    }
    private void ProtocolWebViewConfirm()
    {
        protocolSelectState.image.sprite = selectOn;
        PlayerPrefs.SetInt(UserDefaultKey.ProtocolIndex, 1);
        Debug.Log("用户点击同意协议内容");
    }

    public void OnConfirmBtnLogin()
    {
        // Nothing is sent unless both fields passed their checks; a moduleName other than the
        // three handled values sends nothing and shows no tip.
        if (nameIsOk && numIsOk)
        {
            if (moduleName == "login")
            {
                StartCoroutine(dal.PostRealNameLogin(tempName, tempNum, tempMobile, tempCaptcha, (isok, msg, rlinfo,responseText) => {

                    if (isok)
                    {
                        if (rlinfo != null)
                        {
                            // Verification counts only when the request succeeded, a result came
                            // back and real_verify is 1; otherwise the server message is shown.
                            if (rlinfo.real_verify == 1)
                            {
                                JsonDataHelper jsonDataHelper = new JsonDataHelper();
                                // The raw response is parsed again as a UserInfo result, and Code
                                // 0 becomes tempIsok, so the login outcome can differ from the
                                // verification outcome.
                                var apiResult = jsonDataHelper.GetModel<UserInfo>(isok, responseText);

                                tempIsok = apiResult.Code == 0 ? true : false;
                                tempMsg = apiResult.ErrMsg;
                                tempInfo = apiResult.Data;
                                tips.SetActive(true);
                                tips.transform.GetChild(2).GetComponent<Text>().text = "实名认证成功！";
                                tipsIndex = 2;
                            }
                            else
                            {
                                tips.SetActive(true);
                                tips.transform.GetChild(2).GetComponent<Text>().text = msg;
                                tipsIndex = 0;
                            }
                        }
                        else
                        {
                            tips.SetActive(true);
                            tips.transform.GetChild(2).GetComponent<Text>().text = msg;
                            tipsIndex = 0;
                        }
                    }
                    else
                    {
                        tips.SetActive(true);
                        tips.transform.GetChild(2).GetComponent<Text>().text = msg;
                        tipsIndex = 0;
                    }
                }
                ));
            }
            else if (moduleName == "binding")
            {
                // Same result handling as the login branch, with the login type and SNS info also
                // sent.
                StartCoroutine(dal.PostRealNameBinding(tempName, tempNum, tempMobile, tempCaptcha, tempLoginType, tempSnsInfo, (isok, msg, rlinfo,responseText) => {

                    if (isok)
                    {
                        if (rlinfo != null)
                        {
                            if (rlinfo.real_verify == 1)
                            {
                                JsonDataHelper jsonDataHelper = new JsonDataHelper();
                                var apiResult = jsonDataHelper.GetModel<UserInfo>(isok, responseText);

                                tempIsok = apiResult.Code == 0 ? true : false;
                                tempMsg = apiResult.ErrMsg;
                                tempInfo = apiResult.Data;
                                tips.SetActive(true);
                                tips.transform.GetChild(2).GetComponent<Text>().text = "实名认证成功！";
                                tipsIndex = 2;
                            }
                            else
                            {
                                tips.SetActive(true);
                                tips.transform.GetChild(2).GetComponent<Text>().text = msg;
                                tipsIndex = 0;
                            }
                        }
                        else
                        {
                            tips.SetActive(true);
                            tips.transform.GetChild(2).GetComponent<Text>().text = msg;
                            tipsIndex = 0;
                        }

                    }
                    else
                    {
                        tips.SetActive(true);
                        tips.transform.GetChild(2).GetComponent<Text>().text = msg;
                        tipsIndex = 0;
                    }
                }
                ));
            }
            else if (moduleName == "onelogin")
            {
                // Same result handling again; this request carries the token instead of mobile and
                // captcha.
                StartCoroutine(dal.PostRealNameOneLogin(tempToken,tempName, tempNum, (isok, msg, rlinfo, responseText) => {
                
                    if (isok)
                    {
                        if (rlinfo != null)
                        {
                            if (rlinfo.real_verify == 1)
                            {
                                JsonDataHelper jsonDataHelper = new JsonDataHelper();
                                var apiResult = jsonDataHelper.GetModel<UserInfo>(isok, responseText);

                                tempIsok = apiResult.Code == 0 ? true : false;
                                tempMsg = apiResult.ErrMsg;
                                tempInfo = apiResult.Data;
                                tips.SetActive(true);
                                tips.transform.GetChild(2).GetComponent<Text>().text = "实名认证成功！";
                                tipsIndex = 2;
                            }
                            else
                            {
                                tips.SetActive(true);
                                tips.transform.GetChild(2).GetComponent<Text>().text = msg;
                                tipsIndex = 0;
                            }
                        }
                        else
                        {
                            tips.SetActive(true);
                            tips.transform.GetChild(2).GetComponent<Text>().text = msg;
                            tipsIndex = 0;
                        }
                    }
                    else
                    {
                        tips.SetActive(true);
                        tips.transform.GetChild(2).GetComponent<Text>().text = msg;
                        tipsIndex = 0;
                    }
                }
                ));
            }

        }
        else
        {
            tips.SetActive(true);
            tips.transform.GetChild(2).GetComponent<Text>().text = "请正确输入信息！";
            tipsIndex = 0;
        }
    }

    /// <summary>
    /// Verification without login: success sets tipsIndex 1, so the tips button calls postCallback,
    /// and no user data is parsed from the response.
    /// </summary>
    public void OnConfirmBtn()
    {
        if (nameIsOk && numIsOk)
        {
            StartCoroutine(dal.PostRealName(tempName, tempNum, (isok, msg, rlinfo) =>
            {

                // A failed request and a missing result both fall through to showing msg.
                if (isok && rlinfo != null)
                {
                    if (rlinfo.real_verify == 1)
                    {
                        tips.SetActive(true);
                        tips.transform.GetChild(2).GetComponent<Text>().text = "实名认证成功！";
                        tipsIndex = 1;
                    }
                    else
                    {
                        tips.SetActive(true);
                        tips.transform.GetChild(2).GetComponent<Text>().text = msg;
                        tipsIndex = 0;
                    }
                }
                else
                {
                    tips.SetActive(true);
                    tips.transform.GetChild(2).GetComponent<Text>().text = msg;
                    tipsIndex = 0;
                }

            }
            ));
        }
        else
        {
            tips.SetActive(true);
            tips.transform.GetChild(2).GetComponent<Text>().text = "请正确输入信息！";
            tipsIndex = 0;
        }
    }

    /// <summary>
    /// postCallback and loginCallback are called without null checks, so the owner must set the one
    /// matching the flow it starts.
    /// </summary>
    public void OnTipsBtn()
    {
        if (tipsIndex == 1)
        {
            postCallback();
            OnCancelBtn();
        }else if (tipsIndex == 2)
        {
            loginCallback(tempIsok, tempMsg, tempInfo);

            OnCancelBtn();
        }else
        {
            // Any other value, including every error tip, just hides the panel and leaves the form
            // open.
            tips.SetActive(false);
        }

    }

    /// <summary>
    /// Also the last step after either callback in OnTipsBtn.
    /// </summary>
    public void OnCancelBtn()
    {
        Destroy(gameObject);
    }
    // Update is called once per frame
    void Update()
    {

    }
}

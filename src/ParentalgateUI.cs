/*
 * Multiplication gate. Each time the panel becomes active it poses a new product and plays a
 * prompt sound. Digit buttons feed CheckAnswer, and the outcome hides the panel and runs either
 * the correct or the cancel callback. ShowParentalgate stores the callbacks and activates the
 * panel, and closing the panel counts as cancel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ParentalgateUI : MonoBehaviour
{
    public Text textQuestion;
    public Text textAnswerUnit;
    public Text textAnswerTens;
    public AudioSource audioSource;
    public GameObject textMsg;

    /// <summary>
    /// answer is the expected product. result and secondResult hold the entered tens and units
    /// digits, where -1 means not yet entered.
    /// </summary>
    int answer = 0;
    int result = 0;
    int secondResult = 0;

    bool isShowParentalgate;

    System.Action correctAction;
    System.Action cancelAction;

    public bool IsShowParentalgate
    {
        get
        {
            return isShowParentalgate;
        }
    }


    void Awake()
    {
        isShowParentalgate = false;
    }

    public void ShowParentalgate(System.Action correctAction, System.Action cancelAction = null, string msg = null)
    {
        if (!String.IsNullOrEmpty(msg))
        {
            textMsg.GetComponent<Text>().text = msg;
            textMsg.SetActive(true);
        }
        else
        {
            textMsg.SetActive(false);
        }

        this.correctAction = correctAction;
        this.cancelAction = cancelAction;
        // Activating the panel runs OnEnable, which draws a new question. If the panel is already
        // active, OnEnable does not run, so the current question and any entered digits stay.
        gameObject.SetActive(true);
        isShowParentalgate = true;
    }

    void OnEnable()
    {
        // Random.Range with ints excludes the upper bound, so each factor is 4 to 8 and the answer
        // is 16 to 64, always two digits.
        int factor1 = UnityEngine.Random.Range(4, 9);
        int factor2 = UnityEngine.Random.Range(4, 9);

        answer = factor1 * factor2;

        textQuestion.text = factor1 + "  X  " + factor2 + "  =  ";
        textAnswerUnit.text = string.Empty;
        textAnswerTens.text = string.Empty;
        if (answer < 10)
        {
            textAnswerUnit.gameObject.GetComponent<RectTransform>().localPosition = new Vector3(167.5f, 0, 0);
        }
        else
        {
            textAnswerUnit.gameObject.GetComponent<RectTransform>().localPosition = new Vector3(188.4f, 0, 0);
        }
        result = -1;
        secondResult = -1;

        PlayAudio(audioSource, "Common/unlock");
    }

    void CheckAnswer(int digit)
    {
        // For a two-digit answer, the first press fills the tens and the second the units. For
        // example, with 6 X 7, pressing 4 just waits; pressing 2 then gives 4*10+2 = 42, which is
        // correct. A tens digit of 0 fails at once.
        if (answer >= 10)
        {
            if (result == -1)
            {
                result = digit;
                textAnswerTens.text = result + "";
            }
            else
            {
                secondResult = digit;
                textAnswerUnit.text = secondResult + "";
            }
            if (result == 0)
            {
                StartCoroutine(AnswerWrong());
            }
            else
            {
                if (secondResult > -1)
                {
                    if (answer == result * 10 + secondResult)
                    {
                        StartCoroutine(AnswerCorrect());
                    }
                    else
                    {
                        StartCoroutine(AnswerWrong());
                    }
                }
            }
        }
        else
        {
            result = digit;
            textAnswerUnit.text = result + "";
            if (result == answer)
            {
                StartCoroutine(AnswerCorrect());
            }
            else
            {
                StartCoroutine(AnswerWrong());
            }
        }
    }


    IEnumerator AnswerCorrect()
    {
        yield return new WaitForSeconds(0.1f);
        // No yield follows this line, so the callback and the flag reset still run after the
        // object is deactivated.
        gameObject.SetActive(false);
        if (correctAction != null)
        {
            correctAction();
        }
        isShowParentalgate = false;
    }

    IEnumerator AnswerWrong()
    {
        yield return new WaitForSeconds(0.1f);
        gameObject.SetActive(false);
        if (cancelAction != null)
        {
            cancelAction();
        }
        isShowParentalgate = false;
    }

    /// <summary>
    /// The button index is used as the digit, so each button must pass the digit it shows.
    /// </summary>
    public void OnClickAnswer(int index)
    {
        CheckAnswer(index);
    }

    public void OnBtnClose()
    {
        gameObject.SetActive(false);

        if (cancelAction != null)
        {
            cancelAction();
        }
        isShowParentalgate = false;
    }

    /// <summary>
    /// Loads the clip from Resources under Audios/. The callback, if given, fires after the clip's
    /// length.
    /// </summary>
    public void PlayAudio(AudioSource audioSource, string audioPath, Action callback = null)
    {
        audioSource.Stop();
        audioSource.clip = Resources.Load<AudioClip>("Audios/" + audioPath);
        audioSource.Play();

        if (callback != null)
        {
            StartCoroutine(AudioEffectCallback(audioSource.clip.length, callback));
        }
    }

    IEnumerator AudioEffectCallback(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }
}

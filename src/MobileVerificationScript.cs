/*
 * Runs the OTP panel, which has a resend countdown, and forwards its withdraw buttons to
 * WithdrawScript.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MobileVerificationScript : MonoBehaviour
{
    public static MobileVerificationScript instance;
    public GameObject MobileVerificationPanel;
    public InputField Otp;
    public InputField MobileNo;
    public GameObject ResendObj;
    public int OtpResendTime = 30;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Each pass waits one second, decrements and restarts itself. It runs only while ResendObj is
    /// active, so hiding ResendObj ends the chain. Starting from 30, the label reads "Resend In
    /// 29s" after one second.
    /// </summary>
    public IEnumerator StartResendTimer()
    {
        if (ResendObj.activeSelf)
        {
            yield return new WaitForSeconds(1f);
            OtpResendTime--;
            Text ResendTimer = ResendObj.GetComponentInChildren<Text>();
            ResendTimer.text = string.Format("Resend In {0}s", OtpResendTime);
            if (OtpResendTime <= 0)
            {
                ResendObj.SetActive(false);
                ResendTimer.text = "Resend In 30s";
            }
            else
                StartCoroutine(StartResendTimer());
        }
    }

    /// <summary>
    /// Every call, showing or hiding, clears the OTP, hides the resend control and resets its
    /// label.
    /// </summary>
    public void HideOrShow(bool visible)
    {
        AnimationHandler.instance.SlideAnimation(MobileVerificationPanel, visible, AnimationType.SlideTopToBottom, duration: 0.7f);
        Otp.text = "";
        ResendObj.SetActive(false);
        MobileNo.text = CurrentUser.MobileNo + "";
        // The true argument includes inactive children, which is needed because ResendObj was just
        // deactivated.
        ResendObj.GetComponentInChildren<Text>(true).text = "Resend In 30s";
    }

    public void send_withdraw_otp()
    {
        WithdrawScript.instance.SendWithdrawOtp();
    }

    public void withdrawal_request()
    {
        WithdrawScript.instance.WithdrawRequest(true);
    }
}

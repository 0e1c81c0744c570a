// The password recovery page: sends a recovery e-mail to the address typed in its field and tells how that went.

using TMPro;
using UnityEngine;

public class PasswordRecovery : MonoBehaviour
{
    public static PasswordRecovery instance;

    public TMP_InputField EmailField;
    public TMP_Text ResultText;

    void Awake()
    {
        instance = this;
        ResultText.text = string.Empty;
    }

    // The page's send button
    public void SendRecoveryEmail()
    {
        Debug.Log($"{Time.fixedTime} PasswordRecovery SendRecoveryEmail {EmailField.text}");
        ResultText.text = "Sending recovery e-mail...";
        ControlCenter.instance.RecoverPassword(EmailField.text);
    }

    public void EmailSuccess()
    {
        ResultText.text = "Recovery e-mail sent.\nCheck your inbox.";
    }

    public void EmailFailure()
    {
        ResultText.text = "Unable to send the recovery e-mail.\nCheck the address and try again.";
    }
}

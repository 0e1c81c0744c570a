using System;
using PlayFab;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AccountPage : MonoBehaviour
{
    [Header("Login fields")]
    public TMP_InputField LoginUsernameField;
    public TMP_InputField LoginPasswordField;
    public TMP_Text LoginErrorMessageField;

    [Space (10)]
    [Header("Signup fields")]
    public TMP_InputField SignupUsernameField;
    public TMP_InputField SignupEmailField;
    public TMP_InputField SignupPasswordField;
    public TMP_InputField SignupConfirmPasswordField;
    public TMP_Text SignupErrorMessageField;

    [Header("Signup button")] public GameObject SignupButtonGameObject;
    private bool SignupButtonActive
    {
        get { return SignupButton.interactable; }
        set { SignupButton.interactable = value; }
    }

    [Header("Login button")] public GameObject LoginButtonGameObject;
    private bool LoginButtonActive
    {
        get { return LoginButton.interactable; }
        set { LoginButton.interactable = value; }
    }

    private const string SignupErrorHeader = "\nSignup Field Error\n\n";
    private const string LoginErrorHeader = "\nLogin Field Error\n\n";

    private Button SignupButton;
    private Button LoginButton;

    private bool SignupInProgress;
    private bool LoginInProgress;

    private bool EmailValidated;
    private bool PasswordsValidated;
    private bool UsernameValidated;

    private GameObject NavbarLogin;
    [HideInInspector] public string PlayerUsername;

    private GameObject InputValidator;

    private AudioSource AccountPageAudio;
    private bool FieldsInvalid;
    private Color InvalidInputColor;
    private Color StandardInputColor;

    public PlayFabErrorCode CurrentError;

    public static AccountPage instance;                                                     //Singleton instance
    public string TestForRecovery;

    public void Awake()
    {
        Debug.Log("AccountPage awake");
        instance = this;
        SignupErrorMessageField.text = string.Empty;                        //Clear the signup error message text field
        LoginErrorMessageField.text = string.Empty;                         //Clear the login error message text field
        SignupButton = SignupButtonGameObject.GetComponent<Button>();                
        LoginButton = LoginButtonGameObject.GetComponent<Button>();
        SignupButtonActive = false;                                         //Assume a blank sign-up form and thus an inactive signup button
        LoginButtonActive = false;                                          //Assume a blank login form and thus an inactive login button
        SignupInProgress = false;                                           //Can't be signing up yet....
        LoginInProgress = false;                                            //Can't be logging in yet....
        EmailValidated = false;                                             //Can't be to validation yet...
        PasswordsValidated = false;                                         //Assume passwords don't match yet.
        UsernameValidated = false;                                          //Don't assume the username is legal yet.
        NavbarLogin = GameObject.Find("NavbarLogin");
        InputValidator = GameObject.Find("InputValidator");
        AccountPageAudio = gameObject.GetComponent<AudioSource>();
        InvalidInputColor = new Color32(245, 178, 92, 255);          //AKA F5B25C     //Color for text labels when content is invalid
        StandardInputColor = new Color32(139, 139, 139,255);        //AKA 8B8B8B       //Color for text labels when content is valid
    }

    public void Start()
    {
        Debug.Log("AccountPage Start");
        string email = PlayerPrefs.GetString("Email");

        SignupEmailField.text = email;
         
        if (email != string.Empty)
        {
            ValidateEmail();
        }

        string username = PlayerPrefs.GetString("UserName");
        LoginUsernameField.text = username;
        SignupUsernameField.text = username;

        if (username != string.Empty)
        {
            ValidateUsername();
        }


        //Listeners for fields
        LoginUsernameField.onValueChanged.AddListener(a => InputFieldChanged(LoginUsernameField.GetComponent<TMP_InputField>().text, LoginUsernameField));
        SignupUsernameField.onValueChanged.AddListener(a => InputFieldChanged(SignupUsernameField.GetComponent<TMP_InputField>().text, SignupUsernameField));
        LoginPasswordField.onValueChanged.AddListener(a => PasswordFieldChanged(LoginPasswordField.GetComponent<TMP_InputField>().text, LoginPasswordField));
        SignupPasswordField.onValueChanged.AddListener(a => PasswordFieldChanged(SignupPasswordField.GetComponent<TMP_InputField>().text, SignupPasswordField));
        SignupConfirmPasswordField.onValueChanged.AddListener(a=>PasswordFieldChanged(SignupConfirmPasswordField.GetComponent<TMP_InputField>().text, SignupConfirmPasswordField));
    }

    public void Update()
    {
        CheckSignup();                                              //Check for a reported signup event
        CheckLogin();                                               //Check for a reported login event
        if (allowLoginEnter && LoginUsernameField.text != "" && LoginPasswordField.text != "" && Input.GetKeyDown(KeyCode.Return))
        {
            Login();
            allowLoginEnter = false;
        }
        else {
            allowLoginEnter = LoginUsernameField.isFocused || LoginPasswordField.isFocused;
        }

        if (allowSignupEnter && SignupEmailField.text != "" && SignupUsernameField.text != "" && SignupPasswordField.text != "" && SignupConfirmPasswordField.text != "" && Input.GetKeyDown(KeyCode.Return))
        {
            Signup();
            allowSignupEnter = false;
        }
        else
        {
            allowSignupEnter = SignupEmailField.isFocused || SignupUsernameField.isFocused || SignupPasswordField.isFocused || SignupConfirmPasswordField.isFocused;                                               
        }

    }
    

    public void CheckSignup()
    {
        string SignupResult = ControlCenter.instance.GetSignUpResult();
        if (SignupInProgress && SignupResult != null)
        {
            SignupInProgress = false;
            if (SignupResult == string.Empty)
            {
                SignupErrorMessageField.text = "\n\n\nSignup Successful";
            }
            else
            {
                SignupErrorMessageField.text = "Sign Up Error\n\n" + SignupResult;
                AccountPageAudio.clip = SoundsLibrary.Instance.RaspberrySound;
                AccountPageAudio.Play();
                Debug.LogWarning(CurrentError);
                //Highlight error inputs as orange
                if (CurrentError == PlayFabErrorCode.EmailAddressNotAvailable || CurrentError == PlayFabErrorCode.InvalidEmailAddress)
                {
                    SignupEmailField.GetComponentInChildren<TextMeshProUGUI>().color = InvalidInputColor;
                }
                else if (CurrentError == PlayFabErrorCode.InvalidUsername || CurrentError == PlayFabErrorCode.UsernameNotAvailable || CurrentError == PlayFabErrorCode.NameNotAvailable)
                {
                    SignupUsernameField.GetComponentInChildren<TextMeshProUGUI>().color = InvalidInputColor;
                }
                else if (CurrentError == PlayFabErrorCode.InvalidPassword)
                {
                    SignupPasswordField.GetComponentInChildren<TextMeshProUGUI>().color = InvalidInputColor;
                    SignupConfirmPasswordField.GetComponentInChildren<TextMeshProUGUI>().color = InvalidInputColor;
                }
                FieldsInvalid = true;
            }
        }
        SignupButtonActive = EmailValidated && PasswordsValidated && UsernameValidated;
    }

    public void CheckLogin()
    {
        string LoginResult = ControlCenter.instance.GetLoginResult();
        if (LoginInProgress && LoginResult != null)
        {
            LoginInProgress = false;
            if (LoginResult == string.Empty)
            {
                LoginErrorMessageField.text = "\n\n\nLogin Successful";
                Assets.Scripts.PersistentData.MyPlayerName = PlayerUsername;
                NavbarHandler.instance.HomePage = NavbarHandler.instance.SignedInHomePage;
                NavbarHandler.instance.OpenHomePage();
                NavbarLogin.GetComponent<NavbarLoginButton>().HandleLogin(PlayerUsername);
            }
            else
            {
                LoginErrorMessageField.text = "Login Error\n\n" + LoginResult;
                AccountPageAudio.clip = SoundsLibrary.Instance.RaspberrySound;
                AccountPageAudio.Play();
                if (LoginResult == "/Client/LoginWithPlayFab: User not found")
                {
                    LoginUsernameField.GetComponentInChildren<TextMeshProUGUI>().color = InvalidInputColor;
                    AccountNotFoundText.SetActive(true);
                }
                else
                {
                    LoginUsernameField.GetComponentInChildren<TextMeshProUGUI>().color = InvalidInputColor;
                    LoginPasswordField.GetComponentInChildren<TextMeshProUGUI>().color = InvalidInputColor;
                }
                FieldsInvalid = true;
            }
        }

        LoginButtonActive = LoginUsernameField.text != string.Empty && LoginPasswordField.text != string.Empty;
        if (LoginUsernameField.text != null && LoginUsernameField.text != string.Empty)
        {
            PlayerPrefs.SetString("UserName", LoginUsernameField.text);
        }
    }

    public void Login()
    {
        LoginErrorMessageField.text = "\n\n\nLogin in progress";
        LoginInProgress = true;
        
        AccountHandler.accountHandler.Login(LoginUsernameField.text, SignupEmailField.text, LoginPasswordField.text);
    }

    public void Signup()
    {
        SignupErrorMessageField.text = "\n\n\nSignup in progress";
        SignupInProgress = true;
        AccountHandler.accountHandler.Signup(SignupUsernameField.text, SignupEmailField.text, SignupPasswordField.text);
    }

    public void ValidateEmail()
    {
        string emailSignUpString = SignupEmailField.text;
        SignupErrorMessageField.text = string.Empty;
        int atpos = emailSignUpString.IndexOf("@");
        int dotpos = emailSignUpString.LastIndexOf(".");

        if (emailSignUpString.Length < 5 || atpos < 1 || dotpos <= atpos + 1)
        {
            SignupErrorMessageField.text = SignupErrorHeader + "Invalid Email";
            SignupEmailField.GetComponentInChildren<TextMeshProUGUI>().color = InvalidInputColor;
            FieldsInvalid = true;
            EmailValidated = false;
        }
        else
        {
            EmailValidated = true;
            PlayerPrefs.SetString("Email", SignupEmailField.text);
        }
    }

    public void ValidatePasswords()
    {
        string passSignupString = SignupPasswordField.text;
        string passConfirmString = SignupConfirmPasswordField.text;
        SignupErrorMessageField.text = string.Empty;
        if (passSignupString != passConfirmString && passSignupString != "" && passConfirmString != "")
        {
            SignupErrorMessageField.text =  SignupErrorHeader + "Passwords must match";
            SignupPasswordField.GetComponentInChildren<TextMeshProUGUI>().color = InvalidInputColor;
            SignupConfirmPasswordField.GetComponentInChildren<TextMeshProUGUI>().color = InvalidInputColor;
            FieldsInvalid = true;
            PasswordsValidated = false;
        }
        else
        {
            if (passSignupString.Length < 6 || passSignupString.Length > 100)
            {
                PasswordsValidated = false;
                if (passSignupString != "" && passConfirmString != "")
                {
                    SignupErrorMessageField.text = SignupErrorHeader + "Passwords must be between 6 and 100 characters long";
                    SignupPasswordField.GetComponentInChildren<TextMeshProUGUI>().color = InvalidInputColor;
                    FieldsInvalid = true;
                }
            }
            else
            {
                if (!InputValidator.GetComponent<InputValidator>().ValidatePasswordInput(passSignupString))
                {
                    SignupErrorMessageField.text = SignupErrorHeader + "Only special characters permitted in passwords are !, ., (), _, and -";
                    SignupPasswordField.GetComponentInChildren<TextMeshProUGUI>().color = InvalidInputColor;
                    FieldsInvalid = true;
                    PasswordsValidated = false;
                }
                else
                {
                    PasswordsValidated = passSignupString == passConfirmString;
                }
            }
            
            
        }
    }

    void InputFieldChanged(string input, TMP_InputField field)
    {
        field.text = InputValidator.GetComponent<InputValidator>().ValidateCharacters(input);
        if (FieldsInvalid)
        {
            LoginUsernameField.GetComponentInChildren<TextMeshProUGUI>().color = StandardInputColor;
            LoginPasswordField.GetComponentInChildren<TextMeshProUGUI>().color = StandardInputColor;
            SignupEmailField.GetComponentInChildren<TextMeshProUGUI>().color = StandardInputColor;
            SignupUsernameField.GetComponentInChildren<TextMeshProUGUI>().color = StandardInputColor;
            SignupPasswordField.GetComponentInChildren<TextMeshProUGUI>().color = StandardInputColor;
            SignupConfirmPasswordField.GetComponentInChildren<TextMeshProUGUI>().color = StandardInputColor;
            AccountNotFoundText.SetActive(false);
            FieldsInvalid = false;
        }
    }
    
    void PasswordFieldChanged(string input, TMP_InputField field)
    {
        field.text = InputValidator.GetComponent<InputValidator>().ValidatePasswordCharacters(input);
        if (FieldsInvalid)
        {
            LoginUsernameField.GetComponentInChildren<TextMeshProUGUI>().color = StandardInputColor;
            LoginPasswordField.GetComponentInChildren<TextMeshProUGUI>().color = StandardInputColor;
            AccountNotFoundText.SetActive(false);
            FieldsInvalid = false;
        }
    }
    
    public void ValidateUsername()
    {
        string nameSignupString = SignupUsernameField.text;
        SignupErrorMessageField.text = string.Empty;
        if (nameSignupString.Length < 2)
        {
            SignupErrorMessageField.text = SignupErrorHeader + "Username too short";
            UsernameValidated = false;
        }
        else
        {
            if (!InputValidator.GetComponent<InputValidator>().ValidateInput(nameSignupString))
            {
                SignupErrorMessageField.text = SignupErrorHeader + "Username may only contain letters, numbers, dashes, and underscores.";
                UsernameValidated = false;
            }
            else
            {
                UsernameValidated = true;
                PlayerPrefs.SetString("UserName", SignupUsernameField.text);
            }
        }
    }

    public void LoginBack()
    {
        NavbarHandler.instance.OpenHomePage();
    }

    public void SignupBack()
    {
        PasswordsValidated = false;
        SignupConfirmPasswordField.text = null;
        SignupPasswordField.text = null;
        NavbarHandler.instance.OpenLoginPage();
    }
    private bool allowLoginEnter;
    private bool allowSignupEnter;

    public GameObject AccountNotFoundText;
}

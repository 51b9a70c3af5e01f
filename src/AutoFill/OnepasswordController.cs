using System;
using Torrotec.Framework.Models.Login;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace AutoFill
{
    public class OnePasswordExtensionCallback : MonoBehaviour
    {
        public Action<Credentials> OnCredentialsReceived;

        [System.Runtime.InteropServices.DllImport ("__Internal")]
        private static extern bool IsOnePasswordExtensionSupported();
        
        [System.Runtime.InteropServices.DllImport ("__Internal")]
        private static extern void FindCredentialsWithOnePassword();
        
        public void Update()
        {
            if (gameObject.name != "OnePasswordExtension")
            {
                gameObject.name = "OnePasswordExtension";
            }
        }
        
        public bool IsSupported()
        {
            #if UNITY_IOS && !UNITY_EDITOR
            return IsOnePasswordExtensionSupported();
            #else
            return false;
            #endif
        }

        public void OpenOnePassword()
        {
            #if UNITY_IOS && !UNITY_EDITOR
            FindCredentialsWithOnePassword();
            #endif
        }

        public void ReceiveCredentials(string credentials)
        {
            #if UNITY_IOS && !UNITY_EDITOR
            Credentials cred = JsonUtility.FromJson<Credentials>(credentials);
            OnCredentialsReceived(cred);
            #endif
        }
    }

    [Serializable]
    public class Credentials
    {
        [SerializeField] private string username;
        [SerializeField] private string password;

        public Credentials()
        {}

        public Credentials(string username, string password)
        {
            this.username = username;
            this.password = password;
        }

        public string Username
        {
            get { return username; }
        }

        public string Password
        {
            get { return password; }
        }

        public override string ToString()
        {
            return "username: " + username + ", password: " + password;
        }
    }
    
    public class OnepasswordController : MonoBehaviour
    {
        [SerializeField] private Button autofillButton;

        private OnePasswordExtensionCallback helper;
        
        private LoginModel loginModel;

        private Action onLoginStart, onLoginSuccess;
        private Action<LoginError> onLoginFail;

        [Inject]
        public void MonoConstructor(OnePasswordExtensionCallback helper, LoginModel loginModel)
        {
            this.helper = helper;

            this.loginModel = loginModel;
            if (!helper.IsSupported())
            {
                Visible(false);
                return;
            }
            
            loginModel.OnLoginStart += onLoginStart = () =>
            {
                Interactable(false);
            };
            loginModel.OnLoginFail += onLoginFail = LoginError =>
            {
                Interactable(true);
            };
            loginModel.OnLoginSuccess += onLoginSuccess = () =>
            {
                Visible(false);
            };
            
            helper.OnCredentialsReceived += HandleCredentials;
        }

        public void OnDestroy()
        {
            helper.OnCredentialsReceived -= HandleCredentials;
            loginModel.OnLoginStart -= onLoginStart;
            loginModel.OnLoginFail -= onLoginFail;
            loginModel.OnLoginSuccess -= onLoginSuccess;
        }

        public void HandleCredentials(Credentials credentials)
        {
            loginModel.Login(credentials.Username, credentials.Password);
        }
        
        public void OnClick()
        {
            helper.OpenOnePassword();
        }

        private void Visible(bool isVisible)
        {
            autofillButton.gameObject.SetActive(isVisible);
        }

        private void Interactable(bool interactable)
        {
            autofillButton.interactable = interactable;
        }
    }
}

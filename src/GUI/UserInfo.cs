/*
 * Fills a greeting label with the user's name and shows the profile picture. The picture is set at
 * once if the user manager already has a photo, and otherwise on the next photo change event.
 */
using UnityEngine;
using Zalvevex.Common;
using Zalvevex.GUI;

namespace Zalvevex.GUI
{
    public class UserInfo : MonoBehaviour
    {
        [SerializeField]
        protected UnityEngine.UI.Image _profilePic;

        Transform _transform;
        UnityEngine.UI.Text _userName;
        void Start()
        {
            _transform = transform;
            // Expects a direct child named UserName that carries a Text.
            _userName = _transform.FindChild("UserName").GetComponent<UnityEngine.UI.Text>();
            if (UserManager.Instance.ProfilePhoto != null)
                SetProfilePhoto();
            else
                UserManager.Instance.FacebookPhotoChanged += SetProfilePhoto;

            FillInfo();
        }

        void OnDestroy()
        {
            if (UserManager.HasInstance)
                UserManager.Instance.FacebookPhotoChanged -= SetProfilePhoto;
        }

        private void FillInfo()
        {
            // Falls back to "# " plus the logged user's id when UserName is null; for example, id
            // 42 yields "# 42".
            string name = (UserManager.Instance.UserName== null) ? "# " + UserManager.Instance.LoggedUser.UserId:UserManager.Instance.UserName;          
            _userName.text = "Hello! , " + name;
        }
        void SetProfilePhoto()
        {
           _profilePic.sprite = UserManager.Instance.ProfilePhoto;
           _profilePic.Show();
        }
    }
}

/*
 * Keeps a name label and a profile picture among its children in step with the user manager. On
 * Start it finds them, including inactive ones, and subscribes to the manager's data and photo
 * change events. It unsubscribes on destroy.
 */
using UnityEngine;
using Zalvevex.Common;
using UnityEngine.UI;
using Zalvevex.GUI;
using TMPro;

namespace Zalvevex.GUI
{
    public class FacebookData : MonoBehaviour
    {       
        protected Text _userName;
        protected Image _profilePic;
        
        void Start()
        {
            _profilePic = GetComponentInChildren<Image>(true);
            _userName = GetComponentInChildren<Text>(true);

            UserManager.Instance.FacebookDataChanged += UserDataChanged;
            UserManager.Instance.FacebookPhotoChanged += SetProfilePhoto;
            // The name is filled right away, but the picture is set only when a photo change event
            // arrives.
            UserDataChanged();
        }

        void OnDestroy()
        {
            // Unsubscribes only while the manager still has an instance.
            if (UserManager.HasInstance)
            {
                UserManager.Instance.FacebookDataChanged -= UserDataChanged;
                UserManager.Instance.FacebookPhotoChanged -= SetProfilePhoto;
            }
        }

        void UserDataChanged()
        {
            _userName.text = UserManager.Instance.UserRealName;
            _userName.Show();
        }
        void SetProfilePhoto()
        {
            _profilePic.sprite = UserManager.Instance.ProfilePhoto;
            _profilePic.Show();
        }
        
    }
}

using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Storage;

/// <summary>
/// Profile picture panel: shows the current picture, and its choose button takes a picture from
/// the device's photos and stores it in Firebase Storage under the user's id.
/// </summary>
public class ImageUpload : MonoBehaviour {

	public static ImageUpload _instance;

	public Image profImage;

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Shows texture in the panel; null (no picture yet) leaves the panel's image as it is.
	/// </summary>
	public void AssignProfImage(Texture2D texture)
	{
		Debug.Log("--- ImageUpload.AssignProfImage " + (texture != null));
		if (texture != null)
		{
			profImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
		}
	}

	public void press_chooseImage()
	{
		PhotoPicker.PickImage(path => {
			if (path == null)
			{
				Debug.Log("--- no picture chosen");
				return;
			}
			byte[] bytes = File.ReadAllBytes(path);
			Texture2D tex = new Texture2D(2, 2);
			tex.LoadImage(bytes);
			UploadImage(bytes, tex);
		});
	}

	public void press_close()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Once stored, the picture's URL and texture become the user's, on this panel and on Profile.
	/// </summary>
	void UploadImage(byte[] bytes, Texture2D tex)
	{
		StorageReference reference = FirebaseStorage.DefaultInstance.GetReference(FirebaseImageUpload.STORAGE_FOLDER).Child(Globals.uid);
		reference.PutBytesAsync(bytes).ContinueWith(task => {
			if (task.IsFaulted || task.IsCanceled)
			{
				Debug.Log("--- upload failed " + task.Exception);
				return;
			}
			reference.GetDownloadUrlAsync().ContinueWith(urlTask => {
				if (urlTask.IsFaulted || urlTask.IsCanceled)
				{
					Debug.Log("--- no url for the upload " + urlTask.Exception);
					return;
				}
				Globals.userProfImgUrl = urlTask.Result.ToString();
				Globals.userProfPic = tex;
				Debug.Log("--- uploaded " + Globals.userProfImgUrl);
				AssignProfImage(tex);
				Profile._instance.AssignProfImage(tex);
				gameObject.SetActive(false);
			});
		});
	}
}

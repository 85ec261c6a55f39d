/*
 * Holds a window's options and applies them. SetOptions stores the options and copies a non-empty
 * title into the Title label. Close destroys the window unless a singleton key is set, in which
 * case the window is only deactivated.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClosableWindowOptions {
	public string title;
	public bool noQueue;
	public string singleton;
}

public class ClosableWindowCtrl : MonoBehaviour {
	public Text Title;

	private ClosableWindowOptions _options;

	public virtual void SetOptions(ClosableWindowOptions options)
	{
		this._options = options;
		this._Init ();
	}

	void _Init()
	{
		if (this.Title != null && !string.IsNullOrEmpty(this._options.title)) {
			this.Title.text = this._options.title;
		}
	}
		
	public virtual void Close()
	{
		// SetOptions must have run before this, because _options is read here without a null
		// check.
		if (string.IsNullOrEmpty (this._options.singleton)) {
			GameObject.Destroy (this.gameObject);
		} else {
			this.gameObject.SetActive (false);
		}
	}
}

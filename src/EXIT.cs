/*
 * Scene controller for a running activity. Start finds the Activity carried over from the menu,
 * shows the sprite named after its class from Resources/Activity, and sizes the sprite's parent to
 * match. StartActivity enables logging and starts the activity; StopActivity destroys it and
 * returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EXIT : MonoBehaviour
{
	public Text text;
	public Image flow;

	public static EXIT instance;

	Activity current;

	// Use this for initialization
	void Start () {
		current = FindObjectOfType<Activity> ();
		string activity = current.GetType ().Name;
		Debug.Log (activity);
		Sprite sp = Resources.Load<Sprite> ("Activity/"+activity);
		flow.sprite = sp;
		flow.SetNativeSize ();
		RectTransform rect = flow.transform.parent.GetComponent<RectTransform> ();
		// Activity10 is shown at 1.6× and Activity2 at 1.15× the sprite size; every other activity
		// at 1×.
		if (activity == "Activity10")
		{
			rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sp.rect.width * 1.6f);
			rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sp.rect.height *1.6f);
		}else if (activity == "Activity2")
		{
			rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sp.rect.width * 1.15f);
			rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sp.rect.height *1.15f);

		}else
		{
			rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sp.rect.width);
			rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sp.rect.height);
		}
		flow.transform.localPosition = Vector3.zero;
	}

	public void StartActivity()
	{
		// Set here so that Activity.LOG writes only once an activity is running.
		instance = this;
		current.StartActivity ();
	}

	public void StopActivity ()
	{
		FindObjectOfType<Activity> ().StopActivity ();
		SceneManager.LoadScene ("scenes/MainMenu");
	}

}

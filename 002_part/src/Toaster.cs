using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a short message on the phone's screen for two seconds, then hides it.
/// </summary>
public class Toaster : MonoBehaviour
{
    public GameObject textObj;

    static Toaster instance;
    float hideAt;

    void Awake()
    {
        instance = this;
    }

    public static void MakeToast(string message)
    {
        Debug.Log("Toast: " + message);
        if (instance == null)
            return;
        instance.textObj.GetComponent<Text>().text = message;
        instance.textObj.SetActive(true);
        instance.hideAt = Time.time + 2f;
    }

    void Update()
    {
        if (textObj.activeSelf && Time.time >= hideAt)
        {
            textObj.SetActive(false);
        }
    }
}

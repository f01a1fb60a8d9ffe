using UnityEngine;

public class GameHide : MonoBehaviour
{

    public bool isHidden;
    Transform myTransform;

    // Use this for initialization
    void Awake()
    {
        // Cached here, so calling Show or Hide before Awake runs throws a null reference.
        myTransform = transform;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Show()
    {
        myTransform.position = new Vector3(0f, 0f, 0f);
        isHidden = false;
    }

    public void Hide()
    {
        myTransform.position = new Vector3(6, 1f, 4);
        isHidden = true;

    }
}

/*
 * Pooled wind sprite. Each enable after the first Start places it at a random spot right of view,
 * gives it leftward velocity scaled by the game scroll speed and a random sorting order. Start
 * hides it at once, and Update hides it again once x passes -20.
 */
using UnityEngine;

public class WindScript : MonoBehaviour
{
    private Transform myTransform;
    private bool isCreated;

    void OnEnable()
    {
        if (!isCreated)
            return;

        myTransform.position = new Vector2((Random.Range(20.0f, 30.0f)), (Random.Range(-3.0f, 3.0f)));
        GetComponent<Rigidbody2D>().velocity = new Vector2((ManagerGame.instance.gameScrollSpeed * -15f), 0.0f);
        GetComponent<Renderer>().sortingOrder = Random.Range(0, 3);
    }

    void Start()
    {
        myTransform = transform;
        isCreated = true;
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (myTransform.position.x < -20.0f)
        {
            gameObject.SetActive(false);
            return;
        }
    }
}

using UnityEngine;

public class MGPlayerScript : MonoBehaviour
{
    [SerializeField] private float continueLift = 3;
    private Vector3 startPos;

    void Awake()
    {
        startPos = transform.position;
    }

    //back to where the player started
    public void ResetPos(){
        transform.position = startPos;
    }

    //going on from where the player was lost, lifted clear of it
    public void Continue(){
        transform.position = new Vector3(transform.position.x,
                                            transform.position.y + continueLift,
                                            transform.position.z);
    }
}

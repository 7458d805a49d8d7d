using UnityEngine;

/// <summary>
/// It destroys itself once more than 2 seconds of scaled game time have passed since Start.
/// </summary>
public class Explosion : MonoBehaviour
{
    private float creationTime;
    private float destrionAfter = 2;
    // Start is called before the first frame update
    void Start()
    {
        creationTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        //destroying the explotion after certian ammount of time
        if (Time.time - creationTime > destrionAfter){
            Destroy(gameObject);
        }
    }
}

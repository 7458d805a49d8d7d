/*
 * Moves the camera after the player every frame. It eases upward toward one unit above the player
 * and never moves down. It follows the player sideways only while the player's x is between -4.5
 * and 4.5. Its z is always held ten units behind the player.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [SerializeField] private Transform player;

    // Start is called before the first frame update
    void Start(){}

    // Update is called once per frame
    void Update(){
        //=======================Y Axes===========================
        if (player.position.y + 1 > transform.position.y){
            // The factor deltaTime*20 gives a fast vertical catch-up. At 30 fps a frame is about
            // 0.033 s, so the factor is about 0.67, which closes roughly two thirds of the gap
            // each frame.
            transform.position = new Vector3(transform.position.x, 
                                                Mathf.Lerp(transform.position.y, 
                                                    player.position.y + 1,
                                                    Time.deltaTime * 20),
                                                transform.position.z);
        }

        //=======================X Axes===========================
        if (player.position.x < 4.5f){
            if (player.position.x > -4.5f){
                // The horizontal factor is plain deltaTime, about 0.033 at 30 fps, so only about
                // 3% of the gap closes per frame.
                transform.position = new Vector3(Mathf.Lerp(transform.position.x, 
                                                        player.position.x,
                                                        Time.deltaTime),
                                                    transform.position.y,
                                                    transform.position.z);
            }
        }

        //========================Z Axes=========================
        transform.position = new Vector3(transform.position.x, 
                                            transform.position.y, 
                                            player.transform.position.z - 10);
    }
}

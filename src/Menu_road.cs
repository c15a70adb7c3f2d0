/*
 * Slides the object toward negative z at 50 units per second and snaps it back to z 0 after it
 * passes -100.
 */
using UnityEngine;

public class Menu_road : MonoBehaviour {
    
    // Use this for initialization
    public virtual void  Start (){
    
    }
    
    // Update is called once per frame
    public virtual void  Update (){
        float z = transform.position.z - 50 * Time.deltaTime;
        Vector3 pos = transform.position;
        pos.z = z;
        transform.position = pos;  
        
        // At 50 units per second, the jump back happens about every two seconds.
        if ( transform.position.z < -100 ) {
            pos = transform.position;
            pos.z = 0;
            transform.position = pos;    
        }
    }
}

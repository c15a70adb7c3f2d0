using UnityEngine;

public class SabMenuCamera : MonoBehaviour {   
    
    public GameObject target;
    
    // Use this for initialization
    public virtual void  Start (){
    
    }
    
    // Update is called once per frame
    public virtual void  Update (){
         // Orbits the target around world up at 30 degrees per second, a full circle in 12
         // seconds.
         transform.RotateAround( target.transform.position , new Vector3(0,1,0) , 30 * Time.deltaTime );
    }
}

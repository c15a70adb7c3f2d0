using UnityEngine;

public class Menu_wheel : MonoBehaviour {
    
    // Use this for initialization
    public virtual void  Start (){
    
    }
    
    // Update is called once per frame
    public virtual void  Update (){        
        // Spins 888 degrees per second about local x, frame-rate independent.
        transform.Rotate(new Vector3(888*Time.deltaTime,0,0));
    }
}

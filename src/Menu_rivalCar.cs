/*
 * Moves the object on x and on z along two separate sine waves. Each wave has its own centre,
 * speed and amplitude set in the inspector.
 */
using UnityEngine;

public class Menu_rivalCar : MonoBehaviour {
    
    public float positionX;
    public float timeX;
    public float widthX;
    
    public float positionZ;
    public float timeZ;
    public float widthZ;
    
    // Use this for initialization
    public virtual void  Start (){
    
    }
    
    // Update is called once per frame
    public virtual void  Update (){
        // For example, positionX 2, timeX 1 and widthX 3 make x swing between -1 and 5.
        float x = positionX + Mathf.Sin(Time.time*timeX)*widthX;
        Vector3 pos = transform.position;
        pos.x = x;
        transform.position = pos;  
        float z = positionZ + Mathf.Sin(Time.time*timeZ)*widthZ;
        pos = transform.position;
        pos.z = z;
        transform.position = pos;  
    }
}

/*
 * Moves a camera through its gravity-free Rigidbody, from mouse input in the Windows or macOS
 * editor and from single-finger touch on iOS and Android; on other platforms no input is read.
 * Update reads input into panning, rotating and zooming flags plus the drag start point, and
 * FixedUpdate turns those flags into accelerations and drag settings on the Rigidbody. A press
 * whose accumulated pan stays under a threshold counts as a click when released and raycasts for a
 * UI_Point. SetUse saves or restores the pose and sleeps or wakes physics. Input is ignored while
 * the camera is disabled, while a popup is open, or until delayTime has passed.
 */
using UnityEngine;

public class UI_WorldmapCameraInput : MonoBehaviour
{
	/// <summary>
	/// Set to the instance whose Awake ran last, as a static handle for other code.
	/// </summary>
	public static UI_WorldmapCameraInput current=null;
	
	/// <summary>
	/// Screen point the current mouse drag is measured from. Panning moves it every physics step,
	/// while rotating leaves it fixed, so turn torque grows with the distance from the press point.
	/// </summary>
	private Vector3 mouseOrigin = Vector3.zero;
	private bool isPanning = false;
	private bool isRotating = false;
	private bool isZooming = false;
	
	/// <summary>
	/// Set by StartTouchClick and cleared by UpdateTouchClick, so each press is tested as a click
	/// at most once.
	/// </summary>
	private bool clicking;
	private float touchDownClickedTime;
	/// <summary>
	/// Sum of pan force magnitudes since the press, compared against touchClickedDistanceThresold.
	/// </summary>
	private float touchPanDistance;
	
	private float fingerTouchStartTime;
	
	/// <summary>
	/// Unity mouse button indices: 0 (left) pans, 1 (right) rotates and 2 (middle) zooms.
	/// </summary>
	private const int panMouseButtonId = 0;
	private const int zoomMouseButtonId = 2;
	private const int rotatingMouseButtonId = 1;
	
	/// <summary>
	/// Compared against Time.time in UpdateInput. With its default of 0, input starts once
	/// Time.time exceeds delayTime.
	/// </summary>
	private float delayStarTime;
	/// <summary>
	/// Editor gains. The speeds scale viewport-space deltas into accelerations, and each drag value
	/// is written to the Rigidbody while its motion is applied.
	/// </summary>
	public float turnSpeed = 35.0f;
	public float panSpeed = 360f;
	public float zoomSpeed = 500f;
	public float turnDrag = 5f;
	public float panDrag = 3.5f;
	public float zoomDrag = 3.3f;
	
	/// <summary>
	/// Touch equivalents. The SetTouch* methods overwrite them at runtime from a UI input field.
	/// </summary>
	public float touchPanSpeed = 360.0f;
	public float touchZoomSpeed = 500.0f;
	public float touchPanDrag = 3.5f;
	public float touchZoomDrag = 3.3f;
	
	public float touchClickedTime=0.1f;
	public float touchPressedForClickedTime=1.0f;
	/// <summary>
	/// Largest accumulated pan for which a release still counts as a click. For example, a drag of
	/// 0.002 viewport widths at panSpeed 360 adds 0.72, which is still under 1.0.
	/// </summary>
	public float touchClickedDistanceThresold=1.0f;

	private Vector3 zoomDirectionVector = Vector3.zero;
	private Vector3 zoomdirectionNormal=Vector3.zero;
	private Vector3 touchZoomStartPos=Vector3.zero;
	
	/// <summary>
	/// During a touch pan, index 0 holds the previous finger position and index 1 the current one;
	/// during a zoom they hold the two fingers.
	/// </summary>
	private Vector3[] touchesPosition = {Vector3.zero,Vector3.zero};
	private int panFingerId = -1;
	public float fingerTouchTime = 1.0f;
	
	private Ray ray;
	private RaycastHit[] hits;
	private Vector2 touchClickedStartPosition=Vector2.zero;
	    
	private bool useCamera=true;
	private float delayTime=2f;
	/// <summary>
	/// firstCameraPosition is the position recorded in Awake. The last* fields hold the pose saved
	/// when the camera is disabled and restored when it is enabled again.
	/// </summary>
	private Vector3 firstCameraPosition=Vector3.zero;
	private Vector3 lastCameraPosition=Vector3.zero;
	private Quaternion lastCameraRotation=Quaternion.identity;

    /// <summary>
    /// Registers the instance, records the starting pose and makes sure a Rigidbody exists, because
    /// all motion comes from forces.
    /// </summary>
    private void Awake()
    {
	    current=this;
        // remember for camera start position
        firstCameraPosition=lastCameraPosition=transform.position;
        lastCameraRotation=transform.rotation;
        
		// Adding the Rigidbody here ensures that the GetComponent<Rigidbody>() calls in
		// FixedUpdate and SetUse find one.
		if(null==GetComponent<Rigidbody>())
		    gameObject.AddComponent<Rigidbody>();
	    GetComponent<Rigidbody>().useGravity=false;
    }
    
	/// <summary>
	/// Reads the currently focused UIInput. If the text does not parse, float.TryParse writes 0
	/// into the field. The three setters below work the same way.
	/// </summary>
	public void SetTouchPanSpeed()
	{
	    if(null!=UIInput.current)
			float.TryParse(UIInput.current.value, out touchPanSpeed);
	}
	
	public void SetTouchPanDrag()
	{
        if(null!=UIInput.current)
            float.TryParse(UIInput.current.value, out touchPanDrag);
	}
	
	public void SetTouchZoomSpeed()
	{
        if(null!=UIInput.current)
            float.TryParse(UIInput.current.value, out touchZoomSpeed);
	}
	
	public void SetTouchZoomDrag()
	{
        if(null!=UIInput.current)
            float.TryParse(UIInput.current.value, out touchZoomDrag);
	}

	/// <summary>
	/// Enabling restores the saved pose and wakes the body. Disabling saves the pose, zeroes both
	/// velocities and puts the body to sleep so the camera stops at once.
	/// </summary>
	public void SetUse(bool use,bool forceSetFirstPosition=false)
	{
	    useCamera=use;
	    if(use)
	    {
	        // reload last position and rotation
    		transform.position=lastCameraPosition;
    		transform.rotation=lastCameraRotation;
	        
	        // wake up physics
	        Rigidbody rb=GetComponent<Rigidbody>();
    		if(null!=rb)
    		    rb.WakeUp();
	    }
	    else
	    {
    		// save last pose
    		lastCameraPosition=transform.position;
    		lastCameraRotation=transform.rotation;
	        
	        // sleep physics
	        Rigidbody rb=GetComponent<Rigidbody>();
    		if(null!=rb)
    		{
    		    rb.velocity=Vector3.zero;
    		    rb.angularVelocity=Vector3.zero;
    		    rb.Sleep();
    		}
	    }
	    
	    // This runs after the restore or the save, so it overrides a restored position; when
	    // disabling, the saved pose is the one from before this reset.
	    if(forceSetFirstPosition)
	       transform.position=firstCameraPosition;
	}
	
	private void Unuse()
	{
	    // lock
	    useCamera=false;
	    
		// save last pose
		lastCameraPosition=transform.position;
		lastCameraRotation=transform.rotation;
	}
	
	private void Update()
	{
	    UpdateInput();
	}
	
    /// <summary>
    /// Public so callers can drive it manually. It only sets flags and click tracking; FixedUpdate
    /// applies the forces.
    /// </summary>
    public void UpdateInput()
    {    
        // check usable
        if(!useCamera)
	       return;
            
        // Input waits until delayTime seconds have passed since delayStarTime; with both defaults,
        // it begins once Time.time passes 2.
        if(Time.time-delayStarTime<=delayTime)
	       return;
	    // An open popup ends any pan, turn or zoom so the camera does not drift under it.
	    if(null!=UI_PopupManager.single && UI_PopupManager.single.HasPopup())
	    {
            isRotating=false;
            isZooming=false;
            isPanning=false;
	        return;
	    }
	    
        if(Application.platform==RuntimePlatform.IPhonePlayer || Application.platform==RuntimePlatform.Android)
        {
            // One finger only pans. Began arms click tracking, and Moved records the position that
            // FixedUpdate measures the next delta against.
            if(Input.touchCount==1)
            {
                isZooming=false;
                // start pan
                switch (Input.touches[0].phase)
                {
                    case TouchPhase.Began:
                    {
                        panFingerId=Input.touches[0].fingerId;
                        
                        // for click event
                        StartTouchClick();
                    }
                    break;
                    case TouchPhase.Stationary:
                    {
                        // pause
                    }
                    break;
                    case TouchPhase.Moved:
                    {
                        isPanning=true;
                        touchesPosition[0].x=Input.touches[0].position.x;
                        touchesPosition[0].y=Input.touches[0].position.y;
                    }
                    break;
                    // Lifting the finger ends the pan and checks whether the touch was a click.
                    case TouchPhase.Ended:
                    {
                        panFingerId=-1;
                        UpdateTouchClick();
                        isPanning=false;
                    }
                    break;
                }
            }
            else if(Input.touchCount==2)
            {
                // Two fingers leave all flags as they were; returning here also skips the
                // isZooming reset at the end of the method.
                return;
            }
            else
            {
                // With no fingers, or three or more, all motion stops.
                isPanning=false;
                isZooming=false;
            }
        }
        else if(Application.platform==RuntimePlatform.WindowsEditor || Application.platform==RuntimePlatform.OSXEditor) // editor
	    {
            // Each button press records the drag origin and sets its own flag, so holding several
            // buttons can set several flags at once.
            if(Input.GetMouseButtonDown(rotatingMouseButtonId))
            {
                mouseOrigin=Input.mousePosition;
                isRotating=true;
            }
            if(Input.GetMouseButtonDown(panMouseButtonId))
            {
                mouseOrigin=Input.mousePosition;
                isPanning=true;
                
                // for click event
                StartTouchClick();
            }
            if(Input.GetMouseButtonDown(zoomMouseButtonId))
            {
                mouseOrigin=Input.mousePosition;
                isZooming=true;
            }
            
            // for click event
            if(Input.GetMouseButtonUp(panMouseButtonId))
            {
                // Releasing the pan button ends the pan and checks whether the press was a click.
                isPanning=false;
                
                UpdateTouchClick();
            }

            // Each flag lasts only while its button is held down.
            if(!Input.GetMouseButton(rotatingMouseButtonId))
                isRotating=false;

            if(!Input.GetMouseButton(panMouseButtonId))
                isPanning=false;

            if(!Input.GetMouseButton(zoomMouseButtonId))
                isZooming=false;
	    }
	    isZooming=false;
	}
	
	/// <summary>
	/// Runs once per physics step. The Rigidbody's drag is switched for each motion, so pan and
	/// zoom slow down at their own rates.
	/// </summary>
	void FixedUpdate()
	{
	    // check usable
	    if(!useCamera)
	       return;
	    
        if(Application.platform==RuntimePlatform.IPhonePlayer || Application.platform==RuntimePlatform.Android)
        {
            // Touch pan uses the finger's delta since the previous step, in viewport units, scaled
            // by touchPanSpeed.
            if(isPanning && Input.touches.Length>0 && touchesPosition.Length>1)
            {
                // on screen to world coordinate delta
                touchesPosition[1].x=Input.touches[0].position.x;
                touchesPosition[1].y=Input.touches[0].position.y;
                // use 2d space
                Rect backupRect=Camera.main.rect;
                Camera.main.rect=new Rect(0,0,1,1);
                Vector3 pos=Camera.main.ScreenToViewportPoint(touchesPosition[0]-touchesPosition[1]);
                Camera.main.rect=backupRect;
                
                // The current position becomes the previous one, so the next step measures only
                // new movement.
                touchesPosition[0]=touchesPosition[1];
                
                // apply screen to world coordinate delta value
                Vector3 force=new Vector3(pos.x*touchPanSpeed,pos.y*touchPanSpeed,0);
                // Previous minus current here has the same sign as the editor's negated current
                // minus origin, so in both modes the camera moves opposite to the drag.
                touchPanDistance+=force.magnitude;
                
                // view to world direction
                Quaternion rot=Quaternion.LookRotation(transform.forward,transform.up);
                force=rot*force;
                
                // add force
                GetComponent<Rigidbody>().drag=touchPanDrag;
                GetComponent<Rigidbody>().AddForce(force,ForceMode.Acceleration);
            }
            
            if(isZooming && Input.touches.Length>1 && touchesPosition.Length>1)
            {
                
                // on screen to world coordinate delta
                touchesPosition[0].x=Input.touches[0].position.x;
                touchesPosition[0].y=Input.touches[0].position.y;
                touchesPosition[1].x=Input.touches[1].position.x;
                touchesPosition[1].y=Input.touches[1].position.y;

                // use 2d space
                Rect backupRect=Camera.main.rect;
                Camera.main.rect=new Rect(0,0,1,1);
                Vector3 pos=Camera.main.ScreenToViewportPoint(touchesPosition[1]-touchesPosition[0]);
                Camera.main.rect=backupRect;

                
                // apply screen to world coordinate delta value
            	Vector3 force=(pos.y-touchZoomStartPos.y)*touchZoomSpeed*transform.forward;
                
                // add force
                GetComponent<Rigidbody>().drag=touchZoomDrag;
                GetComponent<Rigidbody>().AddForce(force,ForceMode.Acceleration);
            }
        }
	    else if(Application.platform==RuntimePlatform.WindowsEditor || Application.platform==RuntimePlatform.OSXEditor)
	    {
	        // Torque comes from the offset between the mouse and the point where the right button
	        // was pressed. The vertical offset turns about transform.right and the horizontal
	        // offset about transform.up; for example, an offset of 0.1 viewport widths gives 0.1 ×
	        // 35 = 3.5 angular acceleration about up.
	        if(isRotating)
            {
                // on screen to world coordinate delta
	            Rect backupRect=Camera.main.rect;
	            Camera.main.rect=new Rect(0,0,1,1);
                Vector3 pos=Camera.main.ScreenToViewportPoint(Input.mousePosition-mouseOrigin);
	            Camera.main.rect=backupRect;
	
                // rotator
                GetComponent<Rigidbody>().angularDrag=turnDrag;
                GetComponent<Rigidbody>().AddTorque(-pos.y*turnSpeed*transform.right,ForceMode.Acceleration);
                GetComponent<Rigidbody>().AddTorque(pos.x*turnSpeed*transform.up,ForceMode.Acceleration);
            }
            if(isPanning)
            {
                // on screen to world coordinate delta
	            Rect backupRect=Camera.main.rect;
	            Camera.main.rect=new Rect(0,0,1,1);
                Vector3 pos=Camera.main.ScreenToViewportPoint(Input.mousePosition-mouseOrigin);
	            Camera.main.rect=backupRect;
                // Moving the origin makes each step use only the mouse movement since the previous
                // step.
                mouseOrigin=Input.mousePosition;
                
                // apply screen to world coordinate delta value
                Vector3 force=new Vector3(pos.x*panSpeed,pos.y*panSpeed,0);
                // Negated so the camera moves opposite to the drag, which makes the view appear to
                // follow the cursor.
                force*=-1;
                // Accumulated pan magnitude decides in UpdateTouchClick whether the release still
                // counts as a click.
                touchPanDistance+=force.magnitude;
                
                // view to world direction
                Quaternion rot=Quaternion.LookRotation(transform.forward,transform.up);
                force=rot*force;
                
                // add force
                GetComponent<Rigidbody>().drag=panDrag;
                GetComponent<Rigidbody>().AddForce(force,ForceMode.Acceleration);
            }
	    }
	}
	
	/// <summary>
	/// True while any pan, rotate or zoom flag is set.
	/// </summary>
	public bool IsTouchesProcess()
	{
	    return(isPanning || isRotating || isZooming);
	}
	
	/// <summary>
	/// Starts a possible click by resetting the pan total and arming the click flag.
	/// </summary>
	private void StartTouchClick()
	{
	    touchPanDistance=0;
		touchDownClickedTime=Time.realtimeSinceStartup;
		clicking=true;
	}
	
	private void UpdateTouchClick()
	{
		if(!clicking)
			return;
		
		// If the drag went past the threshold, this returns before clicking is cleared; the next
		// StartTouchClick resets it.
		if(touchPanDistance>touchClickedDistanceThresold)
			return;
		
		// A Camera on this object and a Fire1 release in this frame are also required. The ray is
		// built from Input.mousePosition on both platforms.
		if(null!=GetComponent<Camera>() && Input.GetButtonUp("Fire1") )
		{
			ray=GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
			// RaycastAll results are not guaranteed to be sorted by distance, so the UI_Point
			// chosen is the first one in array order.
			hits=Physics.RaycastAll(ray);
			if(hits.Length>0)
			{
                UI_Point ret=null;
				for(int i=0;i<hits.Length;i++)
				{
					ret=hits[i].transform.gameObject.GetComponent<UI_Point>();
					if(null!=ret)
					{
                	    ret.ClickedLocal();
						break;
					}
				}
			}
		}
		
		clicking=false;
	}
	
    public float gizmo_lineLength=10.0f;
    /// <summary>
    /// In the editor scene view, draws zoomDirectionVector from this object's camera; this requires
    /// a Camera component on the same object.
    /// </summary>
    private void OnDrawGizmos()
    {
        Color backupColor=Gizmos.color;
        Gizmos.color=Color.yellow;
        Gizmos.DrawLine(GetComponent<Camera>().transform.position,GetComponent<Camera>().transform.position+zoomDirectionVector);
        Gizmos.color=backupColor;
    }
}

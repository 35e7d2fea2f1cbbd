/*
 * Places this UI object at the screen position of a world Transform: NGUIMath.OverlayPosition
 * converts through the world camera and the UI camera, and an offset is then added. LateUpdate
 * recomputes only when forced, when alwaysUpdate is set, or when a property setter has marked the
 * state dirty, so it runs after that frame's Update movement. With inTheScreen set, the result is
 * clamped so that an object of objectHalfSize stays inside the screen size reported for uiRoot.
 */
using UnityEngine;

public class World2NguiCoordinate : MonoBehaviour 
{
	public Transform worldTarget			= null;
	public Camera uiCamera					= null;
	public Camera worldCamera				= null;
	public bool inTheScreen					= false;
	public Vector2 objectHalfSize			= Vector2.zero;
	public bool alwaysUpdate				= false;
	public Vector3 offsetPosition			= Vector3.zero;
	
	/// <summary>
	/// Each setter marks the state dirty so the next LateUpdate repositions the object; writing the
	/// public fields directly does not.
	/// </summary>
	public Transform WorldTarget
	{
		get{return worldTarget;}
		set{
			worldTarget=value;
			dirty=true;
		}
	}
	
	public Camera UiCamera
	{
		get{return uiCamera;}
		set{
			uiCamera=value;
			dirty=true;
		}
	}
	
	public Camera WorldCamera
	{
		get{return worldCamera;}
		set{
			worldCamera=value;
			dirty=true;
		}
	}
	
	public Vector3 OffsetPosition
	{
		get{return offsetPosition;}
		set{
			offsetPosition=value;
			dirty=true;
		}
	}
	
	/// <summary>
	/// Write-only. Setting it to true requests a reposition on the next LateUpdate.
	/// </summary>
	public bool Dirty
	{
		set{
			dirty=value;
		}
	}
	
	public UIRoot UIRoot
	{
		set{uiRoot=value;}
	}
	
	private bool dirty=false;
	private UIRoot uiRoot=null;
	
	private void LateUpdate()
    {
        UpdateTransform();
	}
	
	public void UpdateTransform(bool forceUpdate=false)
	{
	    if(forceUpdate || alwaysUpdate || dirty)
	    {
    		// While any of the three references is missing, dirty stays set, so the update retries
    		// every frame until all of them are assigned.
    		if(null!=worldTarget && null!=worldCamera && null!=uiCamera)
            {
                NGUIMath.OverlayPosition(transform,worldTarget.position,worldCamera,uiCamera);
                transform.localPosition+=offsetPosition;
                
                if(inTheScreen)
                {
                    Vector2 halfSize=Util_NGUI.CurrentScreenSize(uiRoot)*0.5f;
                    
                    Vector2 pos=new Vector2(transform.localPosition.x,transform.localPosition.y);
                    // Every edge check tests the unclamped position. For example, a screen width
                    // of 800 gives halfSize.x = 400, and an object with half width 50 at x = 380
                    // is moved to 350.
                    if(transform.localPosition.x-objectHalfSize.x<-halfSize.x)
                    {
                        pos.x=-halfSize.x+objectHalfSize.x;
                    }
                    if(transform.localPosition.x+objectHalfSize.x>halfSize.x)
                    {
                        pos.x=halfSize.x-objectHalfSize.x;
                    }
                    if(transform.localPosition.y-objectHalfSize.y<-halfSize.y)
                    {
                        pos.y=-halfSize.y+objectHalfSize.y;
                    }
                    if(transform.localPosition.y+objectHalfSize.y>halfSize.y)
                    {
                        pos.y=halfSize.y-objectHalfSize.y;
                    }
                    
                    transform.localPosition=pos;
                }
                
                dirty=false;
            }
	    }
    }
    
    /// <summary>
    /// A static one-off conversion with no offset, clamping or dirty tracking.
    /// </summary>
    public static void Convert(Transform _transform,Vector3 _worldTargetPosition,Camera _worldCamera,Camera _uiCamera)
    {
        NGUIMath.OverlayPosition(_transform,_worldTargetPosition,_worldCamera,_uiCamera);
    }
}

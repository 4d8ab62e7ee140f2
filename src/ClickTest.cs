/*
 * Debug behaviour that, on each frame with a touch, asks three different ways whether the first
 * touch is over UI. For each answer it writes a short or long marker string, and OnGUI draws the
 * three strings as labels. The canvas check reads a Canvas from this same object, so the component
 * must sit on a Canvas that also has a GraphicRaycaster.
 */
using UnityEngine;

using System.Collections.Generic; //字典泛型使用

using UnityEngine.EventSystems; //EventSystem泛型使用

using UnityEngine.UI; //UI泛型使用


//判断点击在屏幕上和UI上


public class ClickTest : MonoBehaviour

{

	private string str1 = "1111111111";

	private string str2 = "2222222222";

	private string str3 = "3333333333";

	void Start()

	{
		
	}

	void Update()

	{

		
		if (Input.touchCount > 0)
			
		{

			// Uses the touch's finger id with EventSystem, unlike the two position-based checks
			// below.
			if (IsPointerOverUIObject(Input.GetTouch(0).fingerId))
				
			{
				
				Debug.Log("方法一： 点击在UI上");
				
				str1 = "u";
				
			}

			else
				
			{


				str1 = "uuuuuuuuuuuuuuu";
				
			}

			if (IsPointerOverUIObject(Input.GetTouch(0).position))
				
			{
				
				Debug.Log("方法二： 点击在UI 上");
				
				str2 = "o";
				
			}

			else
				
			{
				
				str2 = "ooooooooooooo";
				
			}


			if (IsPointerOverUIObject(this.GetComponent<Canvas>(), Input.GetTouch(0).position))
				
			{
				
				Debug.Log("方法三： 点击在UI 上");
				
				str3 = "p";
				
			}

			else
				
			{
				
				str3 = "ppppppppppppp";
				
			}

		}


	}



	void OnGUI()
	
	{

		
		// Labels are placed at fixed pixel rectangles, 300 pixels apart vertically.
		GUI.Label(new Rect(100, 100, 400, 200), str1);

		
		GUI.Label(new Rect(100, 400, 400, 200), str2);

		
		GUI.Label(new Rect(100, 700, 400, 200), str3);

	}





	//获取当前UI上的射线响应对象（不需要添加物理射线组件） 这个方法其实利用的事件系统中的Raycast，我们并没有手动添加。并且这一方法可以适应非全屏的UI

	#region

	public bool IsPointerOverUIObject(Vector2 screenPosition)

	{

		PointerEventData eventDataCurrentPosition = new PointerEventData (EventSystem.current);

		eventDataCurrentPosition.position = screenPosition;

		List<RaycastResult> results = new List<RaycastResult>();


		// RaycastAll queries every raycaster registered with the current EventSystem, so a hit on
		// any of them under the position counts, not just a hit on this canvas.
		EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

		return results.Count > 0;

	}

	#endregion

	
	#region //通过指定GraphicRaycaster来获取相应UI上的射线响应对象，当然前提是该canvas的GraphicRaycaster组件勾选了IgnoreReversedGraphics。

	public bool IsPointerOverUIObject(Canvas canvas, Vector2 screenPosition)

	{

		PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);

		eventDataCurrentPosition.position = screenPosition;


		GraphicRaycaster uiRaycaster = canvas.gameObject.GetComponent<GraphicRaycaster>();


		List<RaycastResult> results = new List<RaycastResult>();

		// Only this canvas's GraphicRaycaster is queried, so UI on other canvases is ignored.
		uiRaycaster.Raycast(eventDataCurrentPosition, results);


		return results.Count > 0;
	}

	#endregion



	#region //前面两种方法本质是利用事件系统的Raycast方法。而这个方法调用的是EventSystem的API

	public bool IsPointerOverUIObject(int fingerID)

	{

		return EventSystem.current.IsPointerOverGameObject(fingerID);

	}

	#endregion

}

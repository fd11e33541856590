using UnityEngine;

public class ScreenSelector : MonoBehaviour 
{
	
	public GameObject Aspect16Ratio10;
	public GameObject Aspect16Ratio9;
	public GameObject Aspect4Ratio3;
	public GameObject Aspect3Ratio2;
	

	// Use this for initialization
	void Awake () {  
	
		// Converting height to double avoids integer division; 1024 by 768 gives 1.333, which
		// selects 4:3.
		double aspectRatio=Screen.width / System.Convert.ToDouble(Screen.height);
		print (aspectRatio);
		if(aspectRatio>= 1.3 && aspectRatio <= 1.35){ // When device aspect ratio is 4:3
			
			Debug.Log("4:3");
			Aspect4Ratio3.SetActive(true);
			Destroy(Aspect16Ratio10);
			Destroy(Aspect16Ratio9);
			Destroy(Aspect3Ratio2);
		}
		else if(aspectRatio>1.35 && aspectRatio <= 1.55) // When device aspect ratio is 3:2
		{
			Debug.Log("3:2");
			Aspect3Ratio2.SetActive(true);
			Destroy(Aspect16Ratio10);
			Destroy(Aspect16Ratio9);
			Destroy(Aspect4Ratio3);
		}
		else if(aspectRatio>1.55 && aspectRatio <= 1.65) // When device aspect ratio is 16:10
		{
			Debug.Log("16:10");
			Aspect16Ratio10.SetActive(true);
		}
		else 				// When device aspect ratio is 16:9. Put here else so that when new aspects came it will still work fine.
		{
			// Any ratio outside the ranges above lands here, including values below 1.3 such as
			// portrait screens.
			Debug.Log("16:9");
			Aspect16Ratio9.SetActive(true);
			Destroy(Aspect16Ratio10);
			Destroy(Aspect4Ratio3);
			Destroy(Aspect3Ratio2);
		}
		
	}
}

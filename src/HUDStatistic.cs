/*
 * Holds a floating HUD label's position, text and countdown. The getters derive its motion and
 * fade from TimeLeft / TotalTime, which runs from 1 toward 0 as the caller lowers TimeLeft.
 */
using UnityEngine;

public class HUDStatistic {
	
	public Vector3 Position {get;private set;}
	
	public string Text {get; private set; }
	
	public float TotalTime { get; private set; }
	
	public float TimeLeft { get; set;}
	
	public Vector3 CurrentPosArch{
		get{
			float percent = TimeLeft / TotalTime;
			// Along the arch, x runs from -2 at the start to 2 at the end. Meanwhile y goes from
			// -1, up to 1 with a third of the time left, and back to 0.
			float x = Mathf.Cos( percent * Mathf.PI ) * 2;
			float y = Mathf.Sin( percent  * Mathf.PI  * 1.5f ) ;
			return Position + new Vector3( x, y, 0);
		}
	}
	
	public Vector3 CurrentPosition{
		get{
			float percent = TimeLeft / TotalTime;
			float y = -percent * 2;
			return Position + new Vector3( 0, y, 0);
		}
	}
	
	public float CurrentScale{
		get{
			return 1;
		}
	}
	
	public float CurrentAlpha{
		get{
			return TimeLeft / TotalTime;
		}
	}
	
	public HUDStatistic( Vector3 position, string text, float timeLeft ) {
		Position 	= position;
		Text 		= text;
		TotalTime 	= timeLeft;
		TimeLeft 	= timeLeft;
	}
	
}

/*
 * Moves the object along lane paths of the current track section each physics step, advancing a
 * normalized position uv by speed divided by path length. When uv passes 1 without looping, it
 * finds the section that owns the current lane's path and asks it for the next section. The
 * TrackManager then recycles and advances, and the object restarts at uv 0 on the next section's
 * paths. Left and Right change laneNum within 0 to 2, remember the old lane and set pathChange,
 * which FixedUpdate turns into a blended move driven by step. Start replaces motionPath with the
 * manager's start section's paths and seeds uv from startPosition.
 */
using UnityEngine;


public class FollowMotionPath : MonoBehaviour 
{
		public VehicleController vehicle;
		public Transform camTarget;
		/// <summary>
		/// Indexed by laneNum, which the lane switches keep between 0 and 2.
		/// </summary>
		public MotionPath[] motionPath;
		public MotionPath[] nextPath;
		public MotionPath[] lastPath;
	    public int laneNum = 1;
		/// <summary>
		/// Lane held before the last Left or Right; FixedUpdate blends from this lane's point
		/// during a change.
		/// </summary>
		public int laneNumOld = 1;
		
		public int pathNum ;
	
		public float waitTime ;
		public float angle = 20;
		public float horizontal ;
		public float startPosition ;
		/// <summary>
		/// Normalized position along the current lane path, 0 at its start and 1 at its end.
		/// </summary>
		float uv;
		/// <summary>
		/// Progress of a lane-change blend from 0 to 1; at the default pathChangeSpeed of 4 a
		/// change lasts about a quarter second.
		/// </summary>
		float step;
		public float speed;
		public float transitionSpeed;
		public bool loop = false;
		public bool leftUp = false;
		public bool leftDown = false;
		public bool leftFall = false;
		public bool leftWall = false;
		public bool centerUp=false;
		public bool centerDown=false;
		public bool centerFall=false;
		public bool centerWall=false;
		public bool rightUp = false;
		public bool rightDown=false;
		public bool rightFall=false;
		public bool rightWall =false;
		public bool jumpSwitchLeft=false;
		public bool jumpSwitchRight=false;
		
		public bool allowLeft=true;
		public bool allowRight=true;
		
		public float pathCorrection;
		public float pathChangeSpeed = 4;
		public bool pathChange = false;
		
		Vector3 pos;
		Vector3 norm;
		Vector3 moveOffset;
		Vector3 rotOffset;
		Vector3 startChangePos;
		
		private TrackSection currentSection;
		private TrackSection nextSection;
		private TrackManager myManager;
		public bool paused;
		void Start()
		{

			// Needs a GameObject named exactly "TrackManager" carrying the component, otherwise
			// GetComponent is called on null and throws.
			myManager = GameObject.Find("TrackManager").GetComponent<TrackManager>();
			currentSection = myManager.startPath;
			uv = startPosition ;
			 
			motionPath = currentSection.motionPath;

		}

		public void OnGUI()
		{
			if (AiGameManager.Instance.debug)
			{
				GUI.Label( new Rect( 200 , 30 , 1000 , 20 )  , "Current Track = " + currentSection.gameObject.name  ) ;
				if (currentSection.myHazardSpawner != null  && currentSection.myHazardSpawner.myHazard != null)
				{
					GUI.Label( new Rect( 200 , 50 , 1000 , 20 )  , "Current Hazard = " + currentSection.myHazardSpawner.myHazard.gameObject.name  ) ;
				}
			}
		}

		public void ResetMotionPaths()
		{
			motionPath = currentSection.motionPath;
			// Projects the current world position onto the lane path, so movement resumes from
			// where the object stands rather than from the path start.
			uv = motionPath[laneNum].EquivalentLocalForwardPercentageOnPath( transform.position  , 1000); 
		}

		void FixedUpdate()
		{
			
			if (paused)
			{
				return;
			}

				// Adds distance over path length; with speed 10, length 200 and fixedDeltaTime
				// 0.02, uv grows by 0.001 per step, and negative speed runs backward.
				uv += speed/motionPath[laneNum].length  * Time.fixedDeltaTime;
				if (loop)
				{
					// Wraps into 0 to 1, so -0.1 becomes 0.9 and 1.2 becomes 0.2.
					uv = ((uv < 0)?1+uv:uv)%1;
					
				}
				else if (uv > 1 && motionPath[laneNum] != null)
				{
					// The section is read from the lane path's parent, so each path must be a
					// direct child of its TrackSection.
					currentSection = motionPath[laneNum].transform.parent.gameObject.GetComponent<TrackSection>();

					// PathToSection maps the lane to an index into nextTrack, so different lanes
					// can lead to different sections.
					nextSection = currentSection.nextTrack[currentSection.PathToSection(laneNum)];

				// Gets both sections before currentSection is overwritten below.
				myManager.AdvanceTrackRecycling( nextSection ,  currentSection );
					
					nextPath = nextSection.motionPath;

					motionPath = nextPath;
					currentSection = nextSection;
				               myManager.AdvanceTrack(currentSection);

					// Resets to 0, dropping any overshoot past 1 from the last step.
					uv = 0;
				  VehicleController.Instance.SetSafeTrack(currentSection.safePath);
				}

				if (Time.time > waitTime)
				{
					// Eases the side offset halfway to horizontal * 3.75 each step after waitTime;
					// with horizontal 1 it goes 0, 1.875, 2.8125.
					moveOffset.x = Mathf.Lerp(moveOffset.x , horizontal * 3.75f, 0.5f);
				}
		
			
			// At an edge lane, pushing back toward the centre returns to lane 1 directly, without
			// pathChange, and clears the offset.
			switch (laneNum)
			{
				
				case 0:
					allowLeft = false;
					
					if (horizontal > .5f)
					{
						laneNum = 1;
						moveOffset.x =0;
					}
				break;
				case 1:
					allowLeft = true;
					allowRight = true;
			break;
				case 2:
					allowRight = false;
					if (horizontal < -.5f)
					{	laneNum = 1;
						moveOffset.x =0;
					}
				break;
			}
			
			// Removes any offset toward a side that has no lane.
			if ((!allowLeft && moveOffset.x < 0) || (!allowRight && moveOffset.x > 0))
			{
				rotOffset.z = 0;	
				moveOffset.x =0;
			}
				if (motionPath[laneNum] != null)
				{
					 pos  = motionPath[laneNum].PointOnNormalizedPath(uv ) + moveOffset;
					 // The old lane's point at the same uv, used as the start of a lane-change
					 // blend.
					 startChangePos  = motionPath[laneNumOld].PointOnNormalizedPath(uv ) + moveOffset;
					 norm = motionPath[laneNum].NormalOnNormalizedPath(uv);
				}
		
					float dif = Vector3.Distance(transform.position , pos);
			      // Moves transitionSpeed a little toward 0.9 each step, so following tightens
			      // over time.
			      transitionSpeed = Mathf.Lerp(transitionSpeed,.9f , Time.deltaTime);

			if (pathChange)
			{
				// As step goes from 0 to 1 the position is blended from the old lane's point
				// toward the new lane's point.
				transform.position = Vector3.Slerp(Vector3.Slerp(transform.position,startChangePos, transitionSpeed),Vector3.Slerp(transform.position , pos ,transitionSpeed) , step);
				step += Time.deltaTime * pathChangeSpeed; 
				if (step >=1)
				{
					pathChange =false;
				}
			}
			
			else
			{
				transform.position = 	Vector3.Slerp(transform.position , pos ,transitionSpeed);
			}
			
			// Faces along the path normal, or against it when speed is zero or negative.
			transform.forward = (speed>0)?Vector3.Slerp(transform.forward , norm , Time.deltaTime * 2):Vector3.Slerp(transform.forward , -norm , Time.deltaTime * 2);
				// The smoothed heading, not the raw normal, is what camTarget follows below.
				norm = transform.forward;
			if (camTarget != null)
			{
				camTarget.forward = Vector3.Slerp(camTarget.forward  , norm, transitionSpeed/2.5f);
				camTarget.position = Vector3.Slerp(camTarget.position , pos,transitionSpeed);
			}
		
		}

		public TrackSection CurrentSection
		{
			get
			{
				return currentSection;
			}
			set
			{
				currentSection = value;	
				
			}
		}
		
		public TrackSection NextSection
		{
			
			get
			{
				return nextSection;
				
			}
			set
			{
				nextSection = value;	
			}
		}
		
		public void Left()
		{
			// Input is ignored until the current lane change finishes.
			if (pathChange)
			{
				return;
			}
			switch (laneNum)
			{
			case 0:
				break;
			case 1:
				// A wall on the left lane blocks the move; the flags below only pick whether the
				// jump animation plays.
				if (leftWall){break;}

			if (leftDown || centerUp || jumpSwitchLeft)
					{
						vehicle.vehicleAnimator.SetTrigger("Jump");
					}
					vehicle.DodgeLeft();
					laneNumOld = laneNum;	
					laneNum -= 1;
					pathChange = true;
					step =0;
					// Uses the already decremented laneNum, so uv is found on the destination
					// lane's path.
					uv = motionPath[laneNum].EquivalentLocalForwardPercentageOnPath(transform.position , 1000); 
					
					break;
			case 2:
				if (centerWall){break;}
				
				if (centerDown || rightUp || jumpSwitchLeft)
				{
					vehicle.vehicleAnimator.SetTrigger("Jump");
				}
					vehicle.DodgeLeft();
					laneNumOld = laneNum;	
					laneNum -= 1;
					pathChange = true;
					step =0;
				uv = motionPath[laneNum].EquivalentLocalForwardPercentageOnPath(transform.position , 1000); 
					break;
			}
		
		}
		
		
		public void Right()
		{
		
			if (pathChange)
			{
				return;
			}
			switch (laneNum)
			{
			case 0:
				if (centerWall){break;}
				// Moving right from lane 0 plays the jump animation if any of these flags is set.
				if (leftUp || centerDown || jumpSwitchRight)
					{
						vehicle.vehicleAnimator.SetTrigger("Jump");
					}
				vehicle.DodgeRight();
					
				laneNumOld = laneNum;	
					laneNum += 1;
					pathChange = true;
					step =0;
				uv = motionPath[laneNum].EquivalentLocalForwardPercentageOnPath(transform.position , 1000); 
					break;
			case 1:
				if (rightWall){break;}
				if (rightDown || centerUp || jumpSwitchRight)
				{
					vehicle.vehicleAnimator.SetTrigger("Jump");
				}

				vehicle.DodgeRight();
				laneNumOld = laneNum;	
					laneNum += 1;
					pathChange = true;
				step =0;
				// Like Left, uv is recomputed on the new lane so the blend starts level with the
				// current position.
				uv = motionPath[laneNum].EquivalentLocalForwardPercentageOnPath(transform.position , 1000); 
					break;
			case 2:
					break;
			}
		
		}
		
	public void Unpause()
	{
		paused = false;	
	}
		
		/// <summary>
		/// Restarts at the beginning of the current motionPath and resumes movement.
		/// </summary>
		public void ResetPath()
		{
			uv = 0;
			paused = false;	
			
		}
	
}

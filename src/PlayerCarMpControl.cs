using UnityEngine;

/// <summary>
/// Drives the opponent's car from received network state. Rigidbody pose and velocities are
/// overwritten each physics step.
/// </summary>
public class PlayerCarMpControl : MonoBehaviour
{	
	PlayerCarControl pcc;
		
    double m_InterpolationBackTime = 0.1;
    double m_ExtrapolationLimit = 0.5;

    public static bool isInterpolated = false;

    internal struct State
    {
        internal double timestamp;
		internal double clientTimestamp;
        internal Vector3 pos;
        internal Vector3 velocity;
        internal Quaternion rot;
        internal Vector3 angularVelocity;
    }

	private double timeErrorVal = 0;
	
	// Buffered States
    State[] m_BufferedState = new State[5];

	public static float currentZ;
	
	Transform trans;
	Rigidbody _rigidbody;
	
    int m_TimestampCount = 0;
	int syncTimeCount = 0;
	
	private double delay = 0;
	
	private bool isPositionRecieved = false;
	
    float constantInterpolation = 0.025f;
		
	// Use this for initialization
	void Start()
	{
		rigidbody.useGravity = false;
		
		trans = transform;
		_rigidbody = rigidbody;
		
		MeshRenderer[] rnds = GetComponentsInChildren<MeshRenderer>();
		
		for (int i = 0; i < rnds.Length; i++)
		{			
			for (int j = 0; j < rnds[i].materials.Length; j++)
			{
				// Renderer.materials returns per-renderer instances named with an " (Instance)"
				// suffix, hence Contains. Retargeting pcc.bodyColorMat keeps texture changes on
				// this car only.
				if(rnds[i].materials[j].name.Contains(pcc.bodyColorMat.name))
				{
					pcc.bodyColorMat = rnds[i].materials[j];
				}
			}
		}
		
        // pcc is set in OnEnable, which Unity runs before Start.
        pcc.bodyColorMat.shader = Shader.Find("Custom/FoggyReflectDiffuse");
        pcc.bodyColorMat.SetColor("_ReflectColor", new Color(0.2f, 0.2f, 0.2f, 1f));
		
		// Roles are swapped: when the local player is the racer, this opponent is police.
		if (GameData.CurrentPlayerType == PlayerType.RACER)
		{
		    PlayerCarDef.LoadCarBodyPoliceTexture(pcc.carIndex, pcc.playerCarDef.bodyColorIndex, pcc.bodyColorMat);
			pcc.policeLamp.SetActive(true);
		}
		else
		{
			PlayerCarDef.LoadCarBodyTexture(pcc.carIndex, pcc.playerCarDef.bodyColorIndex, pcc.bodyColorMat);
			pcc.policeLamp.SetActive(false);
		}
    }

	public void OnEnable()
	{
        // Handlers are added only in multiplayer. Removing a handler that was never added is a
        // no-op, so OnDisable needs no check.
        if (GameData.CurrentGameType == GameType.MULTI)
        {			
			isPositionRecieved = false;	
			
            pcc = GetComponent<PlayerCarControl>();

            MultiPlayerHelper.OnPositionMessageReceived += onPositionMessageReceived;
            MultiPlayerHelper.OnTimeRequestReceived += onTimeRequestReceived;
			
			// SET TIME ERROR
			MultiPlayerHelper.sendRealTimeMessageTIME_REQUEST();
		}
	}
	
	public void OnDisable()
	{		
        MultiPlayerHelper.OnPositionMessageReceived -= onPositionMessageReceived;		
        MultiPlayerHelper.OnTimeRequestReceived -= onTimeRequestReceived;
	}	
	
	/// <summary>
	/// Each reply adds half the round trip as a one-way delay estimate. A 0.08 s round trip adds
	/// 0.04 s.
	/// </summary>
	private void onTimeRequestReceived(string param)
	{
		syncTimeCount++;	
		
        delay += (Network.time - MultiPlayerHelper.recordedTime) / 2;

		// One request comes from OnEnable, then more until 20 replies have arrived. The averages
		// keep updating with every reply.
		if (syncTimeCount < 20)
		{
			MultiPlayerHelper.sendRealTimeMessageTIME_REQUEST();
		}			
		
		// Clock offset = local elapsed time − (remote requested time + average one-way delay).
		timeErrorVal = (Network.time - MultiPlayerHelper.resetTime) - ((delay / syncTimeCount) + MultiPlayerHelper.requestedTime);	
		
		MultiPlayerHelper.otherDelay = delay / syncTimeCount;
	}	
			
	private void onPositionMessageReceived(string param)
	{				
		isPositionRecieved = true;
		
		// Shift the buffer sideways, deleting the oldest state
        for (int i = m_BufferedState.Length - 1; i >= 1; i--)
        {
            m_BufferedState[i] = m_BufferedState[i - 1];
        }

        // Record current state in slot 0
        State state;

        // timestamp is the local receive time. clientTimestamp is the sender's time, used for
        // extrapolation.
        state.timestamp = Network.time - MultiPlayerHelper.resetTime;
		state.clientTimestamp = MultiPlayerHelper.otherTime;
		
        state.pos = MultiPlayerHelper.otherPosition;
        state.velocity = MultiPlayerHelper.otherVelocity;
        state.rot = MultiPlayerHelper.otherRotation;
		state.angularVelocity = MultiPlayerHelper.otherAngularVelocity;

        m_BufferedState[0] = state;

        // Update used slot count, however never exceed the buffer size
        // Slots aren't actually freed so this just makes sure the buffer is
        // filled up and that uninitalized slots aren't used.
        m_TimestampCount = Mathf.Min(m_TimestampCount + 1, m_BufferedState.Length);
	}

	
    double getNetworkTime()
    {
        return Network.time - timeErrorVal - MultiPlayerHelper.resetTime;
    }
	
	void FixedUpdate() 
	{
		// Gravity is off only in the play state and is set again every physics step.
		if (GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY)
		{
			rigidbody.useGravity = false;
		}
		else
		{
			rigidbody.useGravity = true;
		}
		
		isInterpolated = false; 
		
		State latest = m_BufferedState[0];
		
		// Age of the latest state on the sender's clock. With no packet yet, slot 0 is empty and
		// the step is skipped.
		float extrapolationLength = (float)(getNetworkTime() - latest.clientTimestamp);
		
		// Don't extrapolate for more than 500 milliseconds, you would likely be severely mispredicting at this point.
        // Keep updating the target while waiting for packets by moving target position by velocity.
        if (isPositionRecieved && extrapolationLength < m_ExtrapolationLimit)
        {
			// Angle = age × angular speed × Rad2Deg: 0.1 s at 2 rad/s gives about 11.46°.
			float axisLength = extrapolationLength * latest.angularVelocity.magnitude * Mathf.Rad2Deg;
			Quaternion angularRotation = Quaternion.AngleAxis(axisLength, latest.angularVelocity);
				
			// Set new position, and rotation:
			_rigidbody.rotation = angularRotation * latest.rot;

			// Position moves only 2.5% toward the predicted point per fixed step to soften jumps.
			// Rotation is set directly.
			_rigidbody.position = Vector3.Lerp(_rigidbody.position, latest.pos + latest.velocity * extrapolationLength, constantInterpolation);
			
			_rigidbody.velocity = latest.velocity;
			_rigidbody.angularVelocity = latest.angularVelocity;				
        }
		
		// Static and shared, so the last instance to run sets it.
		currentZ = trans.position.z;		
	}
	
	void Update()
	{	
		if (pcc)
		{				
			pcc.checkGroundHit();
			
			// Wheel spin in degrees per frame, so it scales with frame rate.
			float speedVal = MultiPlayerHelper.otherSpeed * 0.5f;
			
			// WHEELS
			pcc.frWheel.Rotate(speedVal, 0f, 0f, Space.Self);
			pcc.flWeel.Rotate(speedVal, 0f, 0f, Space.Self);
			
			pcc.rrWheel.Rotate(speedVal, 0f, 0f, Space.Self);
			pcc.rlWheel.Rotate(speedVal, 0f, 0f, Space.Self);
				
			if (GameData.SELECTED_LOCATION == 2)
			{
				if (GameData.CurrentGfxQuality == GfxQuality.HIGH)
				{				        	
					pcc.waterControl(MultiPlayerHelper.otherIsVerticalMove, MultiPlayerHelper.otherSpeed);
				}
				else
				{
					pcc.smokeControl(MultiPlayerHelper.otherSpeed, MultiPlayerHelper.otherIsBrake, MultiPlayerHelper.otherIsVerticalMove, false);
				}
			}
			else
			{
				// SMOKE
				pcc.smokeControl(MultiPlayerHelper.otherSpeed, MultiPlayerHelper.otherIsBrake, MultiPlayerHelper.otherIsVerticalMove, false);			
			}
		
			// BRAKE
			if (MultiPlayerHelper.otherIsBrake)
			{
				// Without stopLightMat the lamp Lights are toggled. Otherwise stopLightMat2's
				// _Intensity switches between 3 and 0.
				if (!pcc.stopLightMat)
				{
					pcc.leftStopLight.light.enabled = true;
					pcc.rightStopLight.light.enabled = true;
				}
				else
				{
					pcc.stopLightMat2.SetFloat("_Intensity", 3f);
				}				
				
				pcc.skidMarkLeft.SetActive(true);
				pcc.skidMarkRight.SetActive(true);
			}
			else
			{
				if (!pcc.stopLightMat)
				{
					pcc.leftStopLight.light.enabled = false;
					pcc.rightStopLight.light.enabled = false;
				}
				else
				{
					pcc.stopLightMat2.SetFloat("_Intensity", 0f);
				}
				
				pcc.skidMarkLeft.SetActive(false);
				pcc.skidMarkRight.SetActive(false);
			}
		}
	}
}

using UnityEngine;

/// <summary>
/// The speeds in this class are in world units per second. airSpeedKM converts them back using 5
/// per unit.
/// </summary>
public class Wars_PlaneManager : MonoBehaviour
{
    // This class controls the behaviour of the in-game plane.
    // It can be controlled by computer input only.
    // It controls rolling, pitching and yawing animations and effects,
    // and propellor effects.
    
    private const float k_RpmToDps = 60f;
    public Wars_ObjectData planeData;
    public  float maxSpeed;
    public  float rpm;
    public float baseRPM;
    public float airSpeedKM;
    public float airSpeed;
    public float aeroStatus;
    public bool engineStarted = false;
    public float Altitude;
    public float liftPower;
    public float takeOffSpeed;
    public float RollInput;
    public float PitchInput;
    public float YawInput;
    public float throttleInput;

    private float m_OriginalDrag;
    private float m_OriginalAngularDrag;
    private float m_AeroFactor;
    private bool m_Immobilized;
    private float m_BankedTurnAmount;
    private Rigidbody m_Rigidbody;
    public WheelCollider[] m_WheelColliders;
    Vector2 hoz = new Vector2();
    float hozMagnitude;

    [SerializeField] private float m_MaxEnginePower = 40f;       // The maximum output of the engine.
    [SerializeField] private float m_Lift = 0.002f; 
    [SerializeField] private float m_ZeroLiftSpeed = 300f;
    [SerializeField] private float m_RollEffect = 1f;            // The strength of effect for roll input.
    [SerializeField] private float m_PitchEffect = 1f;           // The strength of effect for pitch input.
    [SerializeField] private float m_YawEffect = 0.2f;           // The strength of effect for yaw input.
    [SerializeField] private float m_BankedTurnEffect = 0.5f;    // The amount of turn from banking that is enacted automatically.
    [SerializeField] private float m_AerodynamicEffect = 0.02f;  // How much the aerodynamics will affect the flight.
    [SerializeField] private float m_AutoTurnPitch = 0.5f;       // How much the aircraft aligns with the ground when turning.
    [SerializeField] private float m_AutoRollLevel = 0.2f;       // How much the aircraft auto-levels when there is no roll input.
    [SerializeField] private float m_AutoPitchLevel = 0.2f;      // How much the aircraft auto-levels when there is no pitch input.
    [SerializeField] private float m_AirBrakesEffect = 3f;       // How much the air brakes effect the drag.
    [SerializeField] private float m_ThrottleChangeSpeed = 0.3f; // The speed with which the throttle changes.
    [SerializeField] private float m_DragIncreaseFactor = 0.001f;// How much drag should increase with speed.

    [Range(0f, 1f)][SerializeField] private float m_ThrottleBlurStart = 0.25f;
    [Range(0f, 1f)][SerializeField] private float m_ThrottleBlurEnd = 0.5f;

    public Transform m_PropellorModel;      // A model for the propellor that doesn't feature motion blur.
    public Transform m_PropellorBlur;       // A model for the propellor with motion blur.
    public Texture2D[] m_PropellorBlurTextures; // The textures used to create the blur.
    private Renderer m_PropellorModelRenderer;
    private Renderer m_PropellorBlurRenderer;
    [SerializeField] private float m_MaxRpm = 2000;           // The rpm of the propellor when at maximum speed.
    private int m_PropellorBlurState = -1;
    Vector3 posO, rotO;
    public Wars_HitParticles hitWater;
    float resetTimer;
    // These properties are read by the CameraController to extract information
    // about the plane's movement.

    public float throttle { get; private set; }
    public bool AirBrakes { get; private set; }
    public float forwardSpeed { get; private set; }
    public float enginePower { get; private set; }
    public float MaxEnginePower
    {
        get { return m_MaxEnginePower; }
    }
    public float RollAngle { get; private set; }
    public float PitchAngle { get; private set; }


    private void Awake()
    {
        // Find all the WheelColliders down in the plane's heirarchy.
        m_Rigidbody = GetComponent<Rigidbody>();

        // Both divisions by 60 turn per-hour into per-second, and the extra /5 is the inverse of
        // the *5 used for airSpeedKM. A maxSpeed of 360 becomes 360*1000/3600/5 = 20, then is
        // scaled by maxDrag.
        maxSpeed = (planeData.maxSpeed * 1000 / k_RpmToDps /k_RpmToDps /5) * planeData.planeData[0].maxDrag;
        
        m_Rigidbody.drag = planeData.planeData[0].maxDrag;

        // Throttle runs from 0 to 1 as a fraction of maxSpeed, so the power change rate is divided
        // by maxSpeed to give a throttle rate.
        m_ThrottleChangeSpeed = (planeData.planeData[0].enginePowerChange * 1000 / k_RpmToDps / k_RpmToDps / 5) / maxSpeed;
        takeOffSpeed = (planeData.planeData[0].takeOffSpeed * 1000 / k_RpmToDps / k_RpmToDps / 5);
        // We cache these values, so that we can modify the rigidbody in FixedUpdate,
        // and then restore his values in Update. This is to prevent any modifications
        // to the rigidbody properties from being performed persistently.
        m_OriginalDrag = m_Rigidbody.drag;
        m_OriginalAngularDrag = m_Rigidbody.angularDrag;

        // The first pass only counts, so the array can be sized exactly. Both passes must use the
        // same name filter, or the fill would overrun the array or leave holes. Wheels named with
        // "rear!" keep their own motor torque. Only colliders under child objects are found, not
        // one on this object itself.
        int wheelC = 0;
        for (int j = 0; j < transform.childCount; j++)
        {
            foreach (WheelCollider wheel in transform.GetChild(j).GetComponentsInChildren<WheelCollider>())
            {
                if(!wheel.name.ToLower().Contains("rear!"))
                {
                    wheelC++;
                    wheel.motorTorque = 0;
                }
            }
        }
        m_WheelColliders = new WheelCollider[wheelC];
        wheelC = 0;

        for (int j = 0; j < transform.childCount; j++)
        {
            foreach (WheelCollider wheel in transform.GetChild(j).GetComponentsInChildren<WheelCollider>())
            {
                if(!wheel.name.ToLower().Contains("rear!"))
                {
                    m_WheelColliders[wheelC] = wheel;
                    wheelC++;
                }
            }
        }


        // Set up the propeller model renderers, so that it is easy to change model.
        m_PropellorModelRenderer = m_PropellorModel.GetComponent<Renderer>();
        m_PropellorBlurRenderer = m_PropellorBlur.GetComponent<Renderer>();
        // Parenting the blur model under the solid model makes the Rotate in EngineRoll spin both.
        m_PropellorBlur.parent = m_PropellorModel;
        // The start pose is captured once here, and ResetPosition returns to it after a crash.
        posO = transform.position;
        rotO = transform.eulerAngles;
    }

    void ResetPosition()
    {
        transform.position = posO;
        transform.eulerAngles = rotO;

        rpm = 0;
        m_Rigidbody.velocity = Vector3.zero;
        m_Rigidbody.angularVelocity = Vector3.zero;
        enginePower = 0;
        throttle = 0;
        baseRPM = 0;
        // This clears the freeze applied when the plane hit the water.
        m_Rigidbody.constraints = RigidbodyConstraints.None;

    }


    // Fixed update is called in sync with physics
    private void FixedUpdate()
    {
        // While the countdown runs, no forces or inputs are processed. Time.deltaTime inside
        // FixedUpdate is the fixed step.
        if(resetTimer>0)
        {
            resetTimer-=Time.deltaTime;
            if(resetTimer<=0)
            {
                resetTimer = 0;
                ResetPosition();
            }
            return;
        }
        // Clamping to 0..1 here means FixedUpdate never sees a negative throttle, even though
        // ClampInputs allows -1.
        throttleInput = Mathf.Clamp01(throttleInput);

        // First, clamp the inputs to preset ranges.
        ClampInputs();

        if (engineStarted)
        {
            // The idle rpm ramps linearly to minRPM over engineStatTime seconds. For example,
            // minRPM 600 over 3 seconds adds 200 per second. Stopping the engine ramps it down at
            // the same rate and clamps at zero.
            if (baseRPM < planeData.planeData[0].minRPM)
            {
                baseRPM += (planeData.planeData[0].minRPM / planeData.planeData[0].engineStatTime) * Time.deltaTime;
                if (baseRPM > planeData.planeData[0].minRPM)
                {
                    baseRPM = planeData.planeData[0].minRPM;
                }
            }
        }
        else
        {
            if (baseRPM > 0)
            {
                baseRPM -= (planeData.planeData[0].minRPM / planeData.planeData[0].engineStatTime) * Time.deltaTime;
                if (baseRPM < 0)
                {
                    baseRPM = 0;
                }
            }
        }

        // At full throttle, enginePower equals maxSpeed, so rpm is baseRPM plus maxRPM. This uses
        // the enginePower from the previous step, because ControlThrottle runs later in this
        // method.
        rpm = baseRPM + (enginePower / maxSpeed) * planeData.planeData[0].maxRPM;

        // EngineRoll and CalculateTorque run before ControlThrottle and CalculateLinearForces, so
        // they see last step's rpm, forwardSpeed and m_AeroFactor.
        EngineRoll();

        CalculateTorque();

        ControlThrottle();

        CalculateLinearForces();
        
        CalculateforwardSpeed();

        //wheel motors:
        for (int i = 0; i < m_WheelColliders.Length; i++)
        {
            // Here the motor torque is set on every wheel, grounded or not. Move only sets it on
            // grounded wheels.
            m_WheelColliders[i].motorTorque = hozMagnitude * 10;
        }

        CalculateAltitude();
        // Any height at or below zero counts as water. All motion is frozen and a 5 second
        // countdown starts. The next FixedUpdate returns early, so the particles are emitted once
        // per crash.
        if(transform.position.y<=0)
        {
            hitWater.EmitParticlesWithPos(transform.position);
            m_Rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
            resetTimer = 5;
        }
    }

    public void EngineRoll()
    {
        // Rotate the propellor as appropriate, by the time step so that the spin follows rpm.
        m_PropellorModel.Rotate(0, 0, rpm * k_RpmToDps * Time.deltaTime);

        // Work out the starting state of the blur if motionless, as the throttle is zero.
        int propellorBlurState = 0;

        // If the throttle is high enough for the blur, then work out which of the blur textures
        // to use, depending on the rpm of the plane.
        if ((baseRPM/planeData.planeData[0].minRPM) > m_ThrottleBlurStart)
        {
            // The result of InverseLerp stays within 0..1, so the index never passes the last
            // texture, even when rpm exceeds maxRPM. With 4 textures and rpm/maxRPM at 0.4, the
            // factor is 0.6 and the state is floor(0.6*3) = 1.
            float blurFactor = Mathf.InverseLerp(m_ThrottleBlurStart, m_ThrottleBlurEnd, rpm/planeData.planeData[0].maxRPM);
            propellorBlurState = Mathf.FloorToInt(blurFactor * (m_PropellorBlurTextures.Length - 1));
        }

        // If the required state is different to the current one:
        if(propellorBlurState != m_PropellorBlurState)
        {
            // The state starts at -1, so the first call always sets the renderers. Later calls
            // only touch the material when the state changes.
            m_PropellorBlurState = propellorBlurState;

            // If it is zero, then we need to display the model with no motion blur
            if(m_PropellorBlurState == 0)
            {
                m_PropellorModelRenderer.enabled = true;
                m_PropellorBlurRenderer.enabled = false;
            }
            // Otherwise, display the motion blur with the appropriate texture.
            else
            {
                m_PropellorModelRenderer.enabled = false;
                m_PropellorBlurRenderer.enabled = true;
                m_PropellorBlurRenderer.material.mainTexture = m_PropellorBlurTextures[m_PropellorBlurState];
            }
        }
   }

    // Very simple calculation to convert a rigidbody into a plane that will fly when it's transform is pointing.
    public void Move(float rollInput, float pitchInput, float yawInput, float throttleInput, bool airBrakes)
    {
        RollInput = rollInput;
        PitchInput = pitchInput;
        YawInput = yawInput;
        this.throttleInput = throttleInput;
        AirBrakes = airBrakes;
        // We clamp the inputs to -1 to 1, at most. This is to prevent too-fast
        // plane movement in cases where, for example, you have a 3D joystick, and
        // and are using the keyboard at the same time.
        ClampInputs();

        // Calculate the roll and pitch angles from the nose of the plane:
        CalculateRollAndPitchAngles();

        // Auto-level, if enabled, which will add some inputs to reduce the roll and pitch.
        AutoLevel();

        // Calculate the speed that the plane is moving, from the relative plane velocity.
        CalculateforwardSpeed();

        // Use the throttle, as well as other factors, to calculate total engine power.
        ControlThrottle();

        CalculateAerodynamicEffect();

        // Calculate the linear forces (AddForce) on the plane.
        CalculateLinearForces();

        // Calculate the torque. At low speed this is reduced, to make
        // the plane harder to control at low speed:
        CalculateTorque();

        // Calculate how far the plane is from the ground:
        CalculateAltitude();

        //wheel motors:
        for (int i = 0; i < m_WheelColliders.Length; i++)
        {
            if (m_WheelColliders[i].isGrounded)
            {
                m_WheelColliders[i].motorTorque = hozMagnitude * 10;
            }
        }

    }

    void ClampInputs()
    {
        // Clamp values to -1 to 1 range:
        RollInput = Mathf.Clamp(RollInput, -1, 1);
        PitchInput = Mathf.Clamp(PitchInput, -1, 1);
        YawInput = Mathf.Clamp(YawInput, -1, 1);
        throttleInput = Mathf.Clamp(throttleInput, -1, 1);
    }


    void CalculateRollAndPitchAngles()
    {
        // Calculate straight forward.
        Vector3 flatForward = transform.forward;

        // Zero out height; we don't want to limit the planes theoretical
        // maximum pitch based on whether it's facing down a slope or not:
        flatForward.y = 0;

        // Check the forward direction has a length; if it does, then normalize it:
        if (flatForward.sqrMagnitude > 0)
        {
            flatForward.Normalize();

            // Calculate the plane's local-relative forward direction:
            Vector3 localFlatForward = transform.InverseTransformDirection(flatForward);

            // Work out the pitch from the z and y of the local-relative forward direction;
            // atan2 and the local z direction make this a signed angle:
            PitchAngle = Mathf.Atan2(localFlatForward.y, localFlatForward.z);

            // Calculate the cross between their directions:
            Vector3 cross = Vector3.Cross(Vector3.up, flatForward);

            // Calculate the plane's local-relateive cross vector:
            Vector3 localCross = transform.InverseTransformDirection(cross);

            // Work out the roll from the z and y of the local-relative cross direction.
            // atan2 and the local z direction make this a signed angle:
            RollAngle = Mathf.Atan2(localCross.y, localCross.x);
        }
    }


    void AutoLevel()
    {
        // Calculate how much the plane is rolled, with regards to turning:
        m_BankedTurnAmount = Mathf.Sin(RollAngle);

        // If there is no roll input, simulate the effect of the aerodynamics trying
        // to level the plane out:
        if (RollInput == 0f)
        {
            // Only an input of exactly zero triggers auto-levelling. The value written here stays
            // in RollInput and PitchInput for the next torque step.
            RollInput = -RollAngle*m_AutoRollLevel;
        }

        // Same effect on the pitch, using a different amount:
        if (PitchInput == 0f)
        {
            PitchInput = -PitchAngle*m_AutoPitchLevel;
            // Squaring the sine makes a bank to either side add the same pitch. A 30° roll gives
            // 0.25*m_AutoTurnPitch.
            PitchInput -= Mathf.Abs(m_BankedTurnAmount*m_BankedTurnAmount*m_AutoTurnPitch);
        }
    }


    void CalculateforwardSpeed()
    {
    }


    void ControlThrottle()
    {

        // Until the engine reaches idle rpm, or while the plane is immobilized, the throttle
        // decays towards zero at three times the change speed, whatever the input.
        if(baseRPM >= planeData.planeData[0].minRPM && !m_Immobilized)
        {
            // ... gradually change the actual throttle towards it:
            if (throttle < throttleInput)
            {
                // Moving by a fraction of the remaining gap gives an exponential approach. The
                // clamp afterwards stops a large step from overshooting the target.
                throttle += (throttleInput - throttle) * Time.deltaTime * m_ThrottleChangeSpeed;
                if (throttle > throttleInput)
                {
                    throttle = throttleInput;
                }
            }
            else if (throttle > throttleInput)
            {
                throttle -= (throttle - throttleInput) * Time.deltaTime * m_ThrottleChangeSpeed;
                if (throttle < throttleInput)
                {
                    throttle = throttleInput;
                }
            }

            throttle = Mathf.Clamp01(throttle);
        }
        else
        {
            throttle = Mathf.Clamp01(throttle + (-3) * Time.deltaTime * m_ThrottleChangeSpeed);
        }

        // Finally, calculate the power by multiplying the (clamped, positive) throttle, by the maximum speed.
        enginePower = throttle*maxSpeed;
    }

    void CalculateAerodynamicEffect()
    {
    }


    void CalculateTorque()
    {
        // Now calculate the frame's torque.
        // The torque is created by the plane's yaw, pitch and roll inputs, applied by its current
        // orientation. We also apply the banked-turn amount, so the plane banks into turns.

        // Note that we're using the rigidbody's relative torque function. Relative torque is basically
        // local-space torque. It means that the torque vectors are relative to the rigidbody's own rotation,
        // so if the plane is pitched downwards, then add torque will make it roll, rather than spin along
        // the world-relative y axis. It's a bit counter intuitive, but it's a very handy way of creating
        // vehicle physics. If in doubt, experiment with relative/non-relative torque application and see
        // what happens.

        Vector3 extraTorque = Vector3.zero;
        extraTorque += PitchInput*m_PitchEffect*transform.right;
        extraTorque += YawInput*m_YawEffect*transform.up;
        extraTorque += -RollInput*m_RollEffect*transform.forward;
        extraTorque += m_BankedTurnAmount*m_BankedTurnEffect*transform.up;
        // Torque scales with forward speed and nose alignment, so a stationary or sideways-moving
        // plane gets no steering.
        m_Rigidbody.AddTorque(extraTorque*forwardSpeed*m_AeroFactor);
    }

    void CalculateLinearForces()
    {
        // Calculate the forces that the plane can create from all the factors.
        // The engine can create a forward force (propellor).

        Vector3 planeForces = Vector3.zero;

        planeForces += enginePower * transform.forward;

        hozMagnitude = planeForces.magnitude;
        // Thrust is applied only while the engine turns.
        if(rpm>0)
        m_Rigidbody.AddForce(planeForces);
        // If we have a rigidbody, work out how fast it's moving.
        // We need this so we can multiply the aero effect by it, as faster speed
        // means more air affecting the plane.
        
        // Work out the forwardSpeed of the plane, relative to its orientation:
        Vector3 localVelocity = transform.InverseTransformDirection(m_Rigidbody.velocity);

        // In forward direction is the local z axis.
        forwardSpeed = Mathf.Max(0, localVelocity.z);

        // Lift is an upward acceleration of g times cos² of the pitch times min(1,
        // forwardSpeed/takeOffSpeed), since dotting forward with its flattened copy gives x²+z².
        // Level at take-off speed it cancels gravity exactly; at 45° pitch it gives half.
        // ForceMode.Acceleration makes it independent of mass.
        m_Rigidbody.AddForce(Vector3.up * Mathf.Abs(Vector3.Dot(transform.forward, new Vector3(transform.forward.x, 0, transform.forward.z))) 
                            * Mathf.Clamp01(forwardSpeed/takeOffSpeed)* Physics.gravity.y * -1, ForceMode.Acceleration);

        m_AeroFactor = Vector3.Dot(transform.forward, m_Rigidbody.velocity.normalized);
        aeroStatus = Vector3.Dot(transform.forward, m_Rigidbody.velocity.normalized);
        // Drag is maxDrag when the nose points along the velocity. It rises by up to dirDrag as
        // the velocity turns sideways.
        m_Rigidbody.drag = planeData.planeData[0].maxDrag + planeData.planeData[0].dirDrag * (1 - Mathf.Abs(aeroStatus));

        airSpeed = forwardSpeed;
        // This is the inverse of the maxSpeed scaling, so a forwardSpeed of 20 reads as 360.
        airSpeedKM = forwardSpeed*5*60*60/1000;
        // calculate how much of the velocity is b
        //ecause of the plane's facing:
        if(m_Rigidbody.velocity.magnitude>1)
        {
            m_AeroFactor = Vector3.Dot(transform.forward, m_Rigidbody.velocity.normalized);

            // We square that result so that we can't reverse direction.
            m_AeroFactor *= m_AeroFactor;

            // Finally we build a new velocity vector that is the old one lerped towards the
            // direction of the nose, by the aero factor, which means the faster we're going
            // and more nose-on into the wind we are, the more our actual velocity gets changed.
            var newVelocity = Vector3.Lerp(m_Rigidbody.velocity, transform.forward*forwardSpeed,
                                           m_AeroFactor*forwardSpeed*m_AerodynamicEffect*Time.deltaTime);

            // Finally we set the velocity of the rigidbody. It's basically the same as before,
            // except it's now no longer in the direction the rigidbody is facing, but a little
            // towards it because of the aerodynamic efffect.
            m_Rigidbody.velocity = newVelocity;

            // Also enact rotational aerodynamic effects; this gives more air control at slow speed, without allowing
            // the player to do 'elastic' knife-edges at speed, by flicking the nose down-then-sideways together.
            // (because the rigidbody is now being slowly twisted so that forward is the way it's travelling.)
            // To put it another way, the drag of the rotation through the air will gradually align the aircraft with its
            // direction of travel, though less effectively when at higher speeds.
            m_Rigidbody.rotation = Quaternion.Slerp(m_Rigidbody.rotation,
                                                    Quaternion.LookRotation(m_Rigidbody.velocity, transform.up),
                                                    m_AerodynamicEffect*Time.deltaTime);
        }

    }


    void CalculateAltitude()
    {
        // Just set the altitude member variable to the distance from the ground:
        Ray ray = new Ray(transform.position - (Vector3.up * 10), -Vector3.up);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            Altitude = hit.distance+10;
        }
        else
        {
            Altitude = transform.position.y;
        }
    }


    // Use this to stop the plane flying:
    public void Immobilize()
    {
        m_Immobilized = true;
    }


    // Use this to allow the plane to fly:
    public void Reset()
    {
        m_Immobilized = false;
    }

}

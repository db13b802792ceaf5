/*
 * Drives a four-wheeled rigidbody car from keyboard axes and draws its wheels and speedometer.
 * Each physics step, Controller turns input into motor, brake and steer values on the four
 * WheelColliders. handBreak then runs and overrides the rear wheels' torque and friction, so it
 * must stay second. Start must call SetValue before the first physics step, because handBreak
 * restores the friction stiffness saved there. Update spins, steers and places the visible wheel
 * meshes, and OnGUI turns the currentSpeed computed in Controller into a needle angle.
 */
using UnityEngine;
[System.Serializable]
public class CarTest : MonoBehaviour
{
    public Transform WheelFL;
    public Transform WheelFR;
    public Transform WheelRL;
    public Transform WheelRR;
 
    public WheelCollider FL_Collider;
    public WheelCollider FR_Collider;
    public WheelCollider RL_Collider;
    public WheelCollider RR_Collider;
    
    public float MaxToruqe = 20;
    public float steerAngle;
    public float EngingeTorque;
    
    public float loweststeerAtSpeed = 50;
    public float lowSpeedsteerAngle = 25;
    public float highSpeedsteerAngle = 5;
    
    public float currentSpeed;
    public float TopSpeed = 160;
    public float maxreverseSpeed = 50;
    
    public float decellarationSpeed = 30;
    public float decellaration = 10;
    
    public GameObject backgroungLightObject;
    public Material idealLight;
    public Material breakLight;
    public Material reverseLight;
    
    private bool breaked;
    
    public float maxBreakTorque = 100;
    public Transform CoM2;
    
    private float mySidewayFriction;
    private float myForwardFriction;
    private float slipSidewayFriction;
    private float slipForwardFriction;
    
    public Texture2D speedometerDail;
    public Texture2D speedometerNidal;

    public virtual void Start ()
    {
        // The rigidbody's centerOfMass is in its own local space, so CoM2's localPosition only
        // matches when CoM2 is a direct child of the car.
        rigidbody.centerOfMass = CoM2.localPosition;
        SetValue();
    }
    
    public virtual void SetValue ()
    {
        // The rear-right wheel's stiffness stands for both rear wheels when handBreak restores
        // normal grip.
        mySidewayFriction = RR_Collider.sidewaysFriction.stiffness;
        myForwardFriction = RR_Collider.forwardFriction.stiffness;
        // These low stiffness values let the rear wheels slide while the handbrake is held above 1
        // m/s.
        slipSidewayFriction = 0.022f;
        slipForwardFriction = 0.1f;
    }

    public virtual void FixedUpdate()
    {
        // handBreak runs after Controller, so its rear brake and motor settings overwrite
        // Controller's for the same step.
        Controller();
        handBreak();
    }

    public virtual void Update()
    {
        // rpm/60 gives revolutions per second, and ×360 gives degrees per second. For example, 120
        // rpm at deltaTime 0.02 is 2 rev/s, which is 720°/s, so the mesh rolls 14.4° this frame.
        WheelFL.Rotate(FL_Collider.rpm/60*360*Time.deltaTime, 0, 0);
        WheelFR.Rotate(FR_Collider.rpm/60*360*Time.deltaTime, 0, 0);
        WheelRL.Rotate(RL_Collider.rpm/60*360*Time.deltaTime, 0, 0);
        WheelRR.Rotate(RR_Collider.rpm/60*360*Time.deltaTime, 0, 0);

        // Only the y angle changes, so the x roll applied just above and the z angle are kept.
        float angle = FL_Collider.steerAngle - WheelFL.localEulerAngles.z;
        WheelFL.localEulerAngles = new Vector3(WheelFL.localEulerAngles.x, angle, WheelFL.localEulerAngles.z);

        angle = FR_Collider.steerAngle - WheelFR.localEulerAngles.z;
        WheelFR.localEulerAngles = new Vector3(WheelFR.localEulerAngles.x, angle, WheelFR.localEulerAngles.z);
        
        // Runs last, so the raycast placement sets the final mesh positions for the frame.
        wheelPostion();
    }

    public virtual void Controller ()
    {
        // The axis ranges from -1 to 1, so motor torque ranges from -MaxToruqe to +MaxToruqe.
        EngingeTorque = Input.GetAxis("Vertical");
        
        // Circumference (22/7 approximates π) times rpm gives metres per minute. ×60/1000 converts
        // that to km/h, and negative rpm gives a negative, reverse speed. For example, radius 0.5
        // at 300 rpm gives about 56.57, which rounds to 57. Only the front-left wheel is sampled.
        currentSpeed = 2*22f/7*FL_Collider.radius*FL_Collider.rpm*60/1000;
        currentSpeed = Mathf.Round(currentSpeed);
        
        // breaked is set later in handBreak, so this sees the previous step's value. Past either
        // limit the motor torque is cleared, so the car stops accelerating.
        if(currentSpeed < TopSpeed && currentSpeed > -maxreverseSpeed && !breaked) {
            FL_Collider.motorTorque = MaxToruqe * EngingeTorque;
            FR_Collider.motorTorque = MaxToruqe * EngingeTorque;
            RL_Collider.motorTorque = MaxToruqe * EngingeTorque;
            RR_Collider.motorTorque = MaxToruqe * EngingeTorque;
        }
        else if(!breaked)
        {
            FL_Collider.motorTorque = 0;
            FR_Collider.motorTorque = 0;
            RL_Collider.motorTorque = 0;
            RR_Collider.motorTorque = 0;
        }
        
        // With no throttle, motor torque is cleared and a light brake of decellaration (10 by
        // default) slows the car. Any throttle input clears all brake torque.
        if(EngingeTorque == 0)
        {
            Debug.Log(EngingeTorque);
            FL_Collider.motorTorque = 0;
            FR_Collider.motorTorque = 0;
            RL_Collider.motorTorque = 0;
            RR_Collider.motorTorque = 0;
            
            FL_Collider.brakeTorque = decellaration;
            FR_Collider.brakeTorque = decellaration;
            RL_Collider.brakeTorque = decellaration;
            RR_Collider.brakeTorque = decellaration;
        }
        else
        {
            FL_Collider.brakeTorque = 0;
            FR_Collider.brakeTorque = 0;
            RL_Collider.brakeTorque = 0;
            RR_Collider.brakeTorque = 0;
        }
        
        // Mathf.Lerp clamps the fraction to 0–1, so at or above loweststeerAtSpeed (in world units
        // per second) the angle stays at highSpeedsteerAngle. For example, 25 of 50 gives 25 + (5
        // − 25) × 0.5 = 15°.
        var speedFraction = rigidbody.velocity.magnitude / loweststeerAtSpeed;
        var currentSteerangle = Mathf.Lerp(lowSpeedsteerAngle, highSpeedsteerAngle, speedFraction);
        
        // The sign of the horizontal axis picks the side, and its size scales the angle.
        currentSteerangle *= Input.GetAxis("Horizontal");
        
        FL_Collider.steerAngle = currentSteerangle;
        FR_Collider.steerAngle = currentSteerangle;
        
        // This runs after the coast/clear step, so holding Space always leaves decellarationSpeed
        // on all four wheels.
        if( Input.GetKey(KeyCode.Space) ){
            FL_Collider.brakeTorque = decellarationSpeed;
            FR_Collider.brakeTorque = decellarationSpeed;
            RL_Collider.brakeTorque = decellarationSpeed;
            RR_Collider.brakeTorque = decellarationSpeed;
        }
    }
    
    /// <summary>
    /// Each ray starts at the collider and points along its down axis, reaching radius plus
    /// suspension travel. On a hit, the mesh centre sits one radius above the contact point. On a
    /// miss, the mesh hangs at full suspension extension.
    /// </summary>
    public virtual void wheelPostion ()
    {
        RaycastHit hit;
        Vector3 wheelPos;
        
        if(Physics.Raycast(FL_Collider.transform.position, -FL_Collider.transform.up, out hit, FL_Collider.radius + FL_Collider.suspensionDistance)){
            wheelPos = hit.point + FL_Collider.transform.up * FL_Collider.radius;
        }else{
            wheelPos = FL_Collider.transform.position - FL_Collider.transform.up * FL_Collider.suspensionDistance;
        }
        WheelFL.position = wheelPos;
        
        if(Physics.Raycast(FR_Collider.transform.position, -FR_Collider.transform.up, out hit, FR_Collider.radius + FR_Collider.suspensionDistance)){
            wheelPos = hit.point + FR_Collider.transform.up * FR_Collider.radius;
        }else{
            wheelPos = FR_Collider.transform.position - FR_Collider.transform.up * FR_Collider.suspensionDistance;
        }
        WheelFR.position = wheelPos;
        
        if(Physics.Raycast(RL_Collider.transform.position, -RL_Collider.transform.up, out hit, RL_Collider.radius + RL_Collider.suspensionDistance)){
            wheelPos = hit.point + RL_Collider.transform.up * RL_Collider.radius;
        }else{
            wheelPos = RL_Collider.transform.position - RL_Collider.transform.up * RL_Collider.suspensionDistance;
        }
        WheelRL.position = wheelPos;
        
        if(Physics.Raycast(RR_Collider.transform.position, -RR_Collider.transform.up, out hit, RR_Collider.radius + RR_Collider.suspensionDistance)){
            wheelPos = hit.point + RR_Collider.transform.up * RR_Collider.radius;
        }else{
            wheelPos = RR_Collider.transform.position - RR_Collider.transform.up * RR_Collider.suspensionDistance;
        }
        WheelRR.position = wheelPos;
    }

    /// <summary>
    /// Holding B sets the rear brake to maxBreakTorque, cuts rear drive, and lowers rear grip.
    /// Above 1 m/s the rear uses the slip stiffness, so it can slide. At or below 1 m/s it uses
    /// stiffness 1.
    /// </summary>
    public virtual void handBreak ()
    {
            if(Input.GetKey(KeyCode.B))
                breaked = true;
            else
                breaked = false;
    
    
        if(breaked)
        {
            RL_Collider.brakeTorque = maxBreakTorque;
            RR_Collider.brakeTorque = maxBreakTorque;
            RL_Collider.motorTorque = 0;
            RR_Collider.motorTorque = 0;
            
            if(rigidbody.velocity.magnitude >  1)
            SetSlip(slipForwardFriction,slipSidewayFriction);
            else
            SetSlip(1,1);
        }
        else
        {
            // This runs on every step without B, so changed friction lasts only while the key is
            // held.
            SetSlip(myForwardFriction,mySidewayFriction);
        }
    }
    
    /// <summary>
    /// WheelFrictionCurve is a struct, so each curve is copied, changed and assigned back; editing
    /// the copy alone would leave the collider unchanged. Only the rear wheels are affected.
    /// </summary>
    public virtual void SetSlip(float forwardStiffness, float sidewaysStiffness)
    {
        WheelFrictionCurve friction = RL_Collider.sidewaysFriction;
        friction.stiffness = sidewaysStiffness;
        RL_Collider.sidewaysFriction = friction;
        friction = RR_Collider.sidewaysFriction;
        friction.stiffness = sidewaysStiffness;
        RR_Collider.sidewaysFriction = friction;
        
        friction = RL_Collider.forwardFriction;
        friction.stiffness = forwardStiffness;
        RL_Collider.forwardFriction = friction;
        friction = RR_Collider.forwardFriction;
        friction.stiffness = forwardStiffness;
        RR_Collider.forwardFriction = friction;
    
    }

    public virtual void OnGUI ()
    {
            // The dial fills 30% × 20% of the screen, starting at 35% across and 80% down.
            GUI.DrawTexture( new Rect(Screen.width * 0.35f, Screen.height * 0.8f, Screen.width * 0.3f, Screen.height * 0.2f), speedometerDail);
            
            var speedFraction = currentSpeed / TopSpeed;
            float needleAngle;
            
            // The needle sweeps from -34° at rest to 214° at TopSpeed, and reverse mirrors forward
            // through the negated fraction. For example, 80 of 160 gives -34 + 248 × 0.5 = 90°.
            if(currentSpeed < 0)
            needleAngle = Mathf.Lerp (-34f, 214f, -speedFraction);
            else
            needleAngle = Mathf.Lerp (-34f, 214f, speedFraction);
        
            // This rotates the GUI matrix about the needle's pivot, so the texture drawn next
            // appears turned by needleAngle.
            GUIUtility.RotateAroundPivot (needleAngle ,new Vector2(Screen.width * 0.493f, Screen.height * 0.93f));
            GUI.DrawTexture( new Rect(Screen.width * 0.444f, Screen.height * 0.9f, Screen.width * 0.07f, Screen.height * 0.06f), speedometerNidal);
    }
}

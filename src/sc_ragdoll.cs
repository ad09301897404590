/*
 * Turns a character into a physics ragdoll as soon as this component starts and, if the character
 * is still alive, later turns it back. Start calls Activate, which switches off the character's
 * own capsule, animator and sc_man, then adds colliders, rigidbodies and joints to named bones and
 * records each one in two lists. After five seconds ActivateFalse checks whether the body can
 * stand up, and retries every three seconds until it can. It then re-enables the character and
 * destroys every recorded component and this script. A character whose health is zero or below
 * stays a ragdoll.
 */
using UnityEngine;
using System.Collections.Generic;

public class sc_ragdoll : MonoBehaviour {
	
	/// <summary>
	/// Hip bone, found in Activate. The pelvis joint ties it to the root rigidbody, and
	/// ActivateFalse casts upward from it and moves the standing character under it.
	/// </summary>
	Transform BipPelvis; //root die ganz unten sitzt

	/// <summary>
	/// Colliders and joints added by Activate, destroyed again in DeleteCom.
	/// </summary>
	List<Component> components = new List<Component>();
	/// <summary>
	/// Rigidbodies added by Activate, kept apart from the joints so DeleteCom queues them for
	/// destruction after the joints that reference them.
	/// </summary>
	List<Component> rigid_body_com = new List<Component>();
	
	void Start () {
	
		Activate();

		// Only a living character gets the timed return. The method name is passed as a string, so
		// renaming ActivateFalse breaks this without a compile error.
		if (GetComponent<sc_man>().health>0) // ich bin nur ein Stolperer
			Invoke ("ActivateFalse", 5);
	}
	
	void Update () {
	
	}
	
	public void ActivateFalse(){
		
		// wird er wieder auf gestellt
		RaycastHit hit;
		// The ray starts at the hip and reaches 2 units up, and hits on any collider under this
		// character's own root don't count as an obstacle. Example: a crate 1.5 units above the
		// hip, or a root body moving at 6 units per second, schedules another check in 3 seconds.
		// This repeats with no limit.
		if ((Physics.Raycast(BipPelvis.position, Vector3.up, out hit, 2) && hit.transform.root!=this.transform) || GetComponent<Rigidbody>().velocity.magnitude>5){ //wenn ein hindernis ueber ihn ist wird im 3 sec nochmal geprueft oder ererd gerade geworfen
			Invoke("ActivateFalse",3);
			return;
		}
		
		
		// Moves the root under the hip horizontally but keeps the root's own height, so the
		// restored character stands where the ragdoll came to rest.
		transform.position = new Vector3(BipPelvis.position.x,transform.position.y,BipPelvis.position.z);
		// Keeps only the yaw and drops any tilt, so the character stands upright facing the same
		// direction.
		transform.eulerAngles = new Vector3(0,transform.eulerAngles.y,0);
		
		// Re-enables the character's components and calls StandUp. DeleteCom then removes the
		// ragdoll parts and this script, so this point is reached at most once.
		ActivCom(true);
	
		DeleteCom();
		
	}
	
	/// <summary>
	/// False hands control to physics, true hands it back to animation. Capsule, Animator and
	/// sc_man are each checked before use, but enabling also needs sc_man, and both cases need a
	/// Rigidbody on the root, or the call throws.
	/// </summary>
	void ActivCom(bool _enabled){

		if(GetComponent<CapsuleCollider>())GetComponent<CapsuleCollider>().enabled =_enabled;
		if(GetComponent<Animator>())GetComponent<Animator>().enabled =_enabled;
		if(GetComponent<sc_man>())GetComponent<sc_man>().enabled=_enabled;
		
		Rigidbody rigi = GetComponent<Rigidbody>();
		// The root body is only ever made non-kinematic here, in both modes, so it stays dynamic
		// after standing up.
		if (rigi.isKinematic)rigi.isKinematic=false;
		
		if (_enabled)GetComponent<sc_man>().StandUp();
		
	}
	
	// alles Ragdoll Aktivieren
	void Activate(){

		// Stops the animator, capsule and sc_man before the bones get physics parts.
		ActivCom(false);
		
		// Each lookup needs these exact bone names and this parent chain. A missing name gives
		// null, and the next FindChild or AddComponent throws.
		BipPelvis = transform.FindChild("Root_jnt").FindChild("Hips_jnt");
		Transform LeftUpLeg = BipPelvis.FindChild("UpperLeg_Left_jnt");
		Transform LeftLowLeg = LeftUpLeg.FindChild("LowerLeg_Left_jnt");
		Transform RightUpLeg = BipPelvis.FindChild("UpperLeg_Right_jnt");
		Transform RightLowLeg = RightUpLeg.FindChild("LowerLeg_Right_jnt");
		Transform Body = BipPelvis.FindChild("Body_jnt");
		Transform SpineUp = Body.FindChild("Spine_jnt");
		Transform Neck = SpineUp.FindChild("Neck_1");
		Transform Head = SpineUp.FindChild("Head_jnt");
		Transform LeftUpArm = SpineUp.FindChild("UpperArm_Left_jnt");
		Transform LeftLowArm = LeftUpArm.FindChild("LowerArm_Left_jnt");
		Transform RightUpArm = SpineUp.FindChild("UpperArm_Right_jnt");
		Transform RightLowArm = RightUpArm.FindChild("LowerArm_Right_jnt");

// Colliders----------------------------------------------------- 

		SphereCollider sphere_col = BipPelvis.gameObject.AddComponent(typeof(SphereCollider)) as SphereCollider;
		// Each collider's center is offset along its bone's local x axis, with opposite signs on
		// left and right limbs. For example, the upper legs use -0.13 and 0.13.
		components.Add(sphere_col);
		sphere_col.center = new Vector3(0f,0f,0f);
		sphere_col.radius = 0.38f;

		BoxCollider box_col = LeftUpLeg.gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
		components.Add(box_col);
		box_col.center = new Vector3(-0.13f,0f,0f);
		box_col.size = new Vector3(0.51f,0.29f,0.32f); 
		
		box_col = RightUpLeg.gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
		components.Add(box_col);
		box_col.center = new Vector3(0.13f,0f,0f);
		box_col.size = new Vector3(0.51f,0.29f,0.32f); 
		
		box_col = LeftLowLeg.gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
		components.Add(box_col);
		box_col.center = new Vector3(-0.29f,0f,0f);
		box_col.size = new Vector3(0.51f,0.3f,0.26f); 
		
		box_col = RightLowLeg.gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
		components.Add(box_col);
		box_col.center = new Vector3(0.29f,0f,0f);
		box_col.size = new Vector3(0.51f,0.3f,0.26f); 
		
		box_col = SpineUp.gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
		components.Add(box_col);
		box_col.center = new Vector3(0f,0f,0f);
		box_col.size = new Vector3(0.59f,0.88f,0.5652292f); 
		
		box_col = Head.gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
		components.Add(box_col);
		box_col.center = new Vector3(-0.43f,0f,0f);
		box_col.size = new Vector3(0.85f,0.73f,0.73f); 
		
		box_col = LeftUpArm.gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
		components.Add(box_col);
		box_col.center = new Vector3(0.18f,0f,0f);
		box_col.size = new Vector3(0.56f,0.25f,0.32f); 
		
		box_col = RightUpArm.gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
		components.Add(box_col);
		box_col.center = new Vector3(-0.18f,0f,0f);
		box_col.size = new Vector3(0.56f,0.25f,0.32f); 
		
		box_col = LeftLowArm.gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
		components.Add(box_col);
		box_col.center = new Vector3(0.32f,0f,0f);
		box_col.size = new Vector3(0.65f,0.23f,0.3f); 
		
		box_col = RightLowArm.gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
		components.Add(box_col);
		box_col.center = new Vector3(-0.32f,0f,0f);
		box_col.size = new Vector3(0.65f,0.23f,0.3f); 
		
// Rigidboddy---------------------------------------------------  

		Rigidbody rigi = BipPelvis.gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody; 
		// Rigidbodies are added after all colliders and before any joint, because each joint takes
		// its connectedBody from the Rigidbody of a parent bone.
		rigid_body_com.Add(rigi);
		
		rigi = LeftUpLeg.gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody; 
		rigid_body_com.Add(rigi);

		rigi = RightUpLeg.gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody; 
		rigid_body_com.Add(rigi);

		rigi = LeftLowLeg.gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody; 
		rigid_body_com.Add(rigi);

		rigi = RightLowLeg.gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody; 
		rigid_body_com.Add(rigi);

		rigi = SpineUp.gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody; 
		rigid_body_com.Add(rigi);

		rigi = Head.gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody; 
		rigid_body_com.Add(rigi);
		
		rigi = LeftUpArm.gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody; 
		rigid_body_com.Add(rigi);

		rigi = RightUpArm.gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody; 
		rigid_body_com.Add(rigi);

		rigi = LeftLowArm.gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody; 
		rigid_body_com.Add(rigi);

		rigi = RightLowArm.gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody; 
		rigid_body_com.Add(rigi);


		// Every part except the pelvis gets mass 20. The pelvis keeps the default Rigidbody mass.
		LeftUpLeg.GetComponent<Rigidbody>().mass = 20;
		RightUpLeg.GetComponent<Rigidbody>().mass = 20;
		LeftLowLeg.GetComponent<Rigidbody>().mass = 20;
		RightLowLeg.GetComponent<Rigidbody>().mass = 20;
		SpineUp.GetComponent<Rigidbody>().mass = 20; 
		Head.GetComponent<Rigidbody>().mass = 20;
		LeftUpArm.GetComponent<Rigidbody>().mass = 20;
		RightUpArm.GetComponent<Rigidbody>().mass = 20;
		LeftLowArm.GetComponent<Rigidbody>().mass = 20;
		RightLowArm.GetComponent<Rigidbody>().mass = 20;
		
// Joints---------------------------------------------------
		
		ConfigurableJoint bipPelvis_joint = BipPelvis.gameObject.AddComponent(typeof(ConfigurableJoint)) as ConfigurableJoint;
		components.Add(bipPelvis_joint);
		// Locks the hip's position to the root Rigidbody but leaves rotation free. The root body
		// is therefore carried with the ragdoll, and its velocity in ActivateFalse reflects the
		// ragdoll's motion.
		bipPelvis_joint.connectedBody = transform.GetComponent<Rigidbody>();
		bipPelvis_joint.xMotion = ConfigurableJointMotion.Locked;
		bipPelvis_joint.yMotion = ConfigurableJointMotion.Locked;
		bipPelvis_joint.zMotion = ConfigurableJointMotion.Locked;
		
		CharacterJoint joint =  SpineUp.gameObject.AddComponent(typeof(CharacterJoint)) as CharacterJoint;
		components.Add(joint);
		joint.connectedBody = BipPelvis.GetComponent<Rigidbody>();
		joint.axis = new Vector3(0,1,0);
		joint.swingAxis = new Vector3(0,0,1);
		
		// SoftJointLimit is a struct, so each limit is copied out, changed and written back.
		// Assigning joint.lowTwistLimit.limit directly would not compile.
		SoftJointLimit limit_joint;
		limit_joint = joint.lowTwistLimit;
		// The spine twists between -20 and 20 degrees and swings 10 around swing1. swing2Limit
		// isn't set and keeps its default.
		limit_joint.limit= -20;joint.lowTwistLimit = limit_joint;
		limit_joint = joint.highTwistLimit;
		limit_joint.limit= 20;joint.highTwistLimit = limit_joint;
		limit_joint = joint.swing1Limit;
		limit_joint.limit= 10;joint.swing1Limit = limit_joint;

		joint = Head.gameObject.AddComponent(typeof(CharacterJoint)) as CharacterJoint;
		components.Add(joint);
		joint.connectedBody = SpineUp.GetComponent<Rigidbody>();
		joint.axis = new Vector3(0,1,0);
		joint.swingAxis = new Vector3(0,0,1);
		// The head cannot twist and swings up to 20 degrees on both swing axes.
		limit_joint = joint.lowTwistLimit;limit_joint.limit= 0;joint.lowTwistLimit = limit_joint;
		limit_joint = joint.highTwistLimit;limit_joint.limit= 0;joint.highTwistLimit = limit_joint;
		limit_joint = joint.swing1Limit;limit_joint.limit= 20;joint.swing1Limit = limit_joint;
		limit_joint = joint.swing2Limit;limit_joint.limit= 20;joint.swing2Limit = limit_joint;
		
		joint = LeftUpArm.gameObject.AddComponent(typeof(CharacterJoint)) as CharacterJoint;
		components.Add(joint);
		joint.connectedBody = SpineUp.GetComponent<Rigidbody>();
		joint.axis = new Vector3(-1,0,0);
		joint.swingAxis = new Vector3(0,0,1);
		limit_joint = joint.lowTwistLimit;limit_joint.limit= 0;joint.lowTwistLimit = limit_joint;
		limit_joint = joint.highTwistLimit;limit_joint.limit= 0;joint.highTwistLimit = limit_joint;
		// Upper arms swing up to 50 degrees but cannot twist. The right arm uses mirrored axes.
		limit_joint = joint.swing1Limit;limit_joint.limit= 50;joint.swing1Limit = limit_joint;
		limit_joint = joint.swing2Limit;limit_joint.limit= 50;joint.swing2Limit = limit_joint;

		joint = RightUpArm.gameObject.AddComponent(typeof(CharacterJoint)) as CharacterJoint;
		components.Add(joint);
		joint.connectedBody = SpineUp.GetComponent<Rigidbody>();
		joint.axis = new Vector3(1,0,0);
		joint.swingAxis = new Vector3(0,0,-1);
		limit_joint = joint.lowTwistLimit;limit_joint.limit= 0;joint.lowTwistLimit = limit_joint;
		limit_joint = joint.highTwistLimit;limit_joint.limit= 0;joint.highTwistLimit = limit_joint;
		limit_joint = joint.swing1Limit;limit_joint.limit= 50;joint.swing1Limit = limit_joint;
		limit_joint = joint.swing2Limit;limit_joint.limit= 50;joint.swing2Limit = limit_joint;
		
		joint = LeftLowArm.gameObject.AddComponent(typeof(CharacterJoint)) as CharacterJoint;
		components.Add(joint);
		joint.connectedBody = LeftUpArm.GetComponent<Rigidbody>();
		joint.axis = new Vector3(0,0,1);
		joint.swingAxis = new Vector3(-1,0,0);
		limit_joint = joint.lowTwistLimit;limit_joint.limit= 0;joint.lowTwistLimit = limit_joint;
		limit_joint = joint.highTwistLimit;limit_joint.limit= 0;joint.highTwistLimit = limit_joint;
		// With swing1 at 0 and swing2 at 20, the forearm bends in only one plane.
		limit_joint = joint.swing1Limit;limit_joint.limit= 0;joint.swing1Limit = limit_joint;
		limit_joint = joint.swing2Limit;limit_joint.limit= 20;joint.swing2Limit = limit_joint;

		joint = RightLowArm.gameObject.AddComponent(typeof(CharacterJoint)) as CharacterJoint;
		components.Add(joint);
		joint.connectedBody = RightUpArm.GetComponent<Rigidbody>();
		joint.axis = new Vector3(0,0,-1);
		joint.swingAxis = new Vector3(1,0,0);
		limit_joint = joint.lowTwistLimit;limit_joint.limit= 0;joint.lowTwistLimit = limit_joint;
		limit_joint = joint.highTwistLimit;limit_joint.limit= 0;joint.highTwistLimit = limit_joint;
		limit_joint = joint.swing1Limit;limit_joint.limit= 0;joint.swing1Limit = limit_joint;
		limit_joint = joint.swing2Limit;limit_joint.limit= 20;joint.swing2Limit = limit_joint;

		joint = LeftUpLeg.gameObject.AddComponent(typeof(CharacterJoint)) as CharacterJoint;
		components.Add(joint);
		joint.connectedBody = BipPelvis.GetComponent<Rigidbody>();
		joint.axis = new Vector3(0,-1,0);  
		joint.swingAxis = new Vector3(0,0,1);
		// The hip twists from -20 to 70 degrees around a downward axis and swings up to 30.
		limit_joint = joint.lowTwistLimit;limit_joint.limit= -20;joint.lowTwistLimit = limit_joint;
		limit_joint = joint.highTwistLimit;limit_joint.limit= 70;joint.highTwistLimit = limit_joint;
		limit_joint = joint.swing1Limit;limit_joint.limit= 30;joint.swing1Limit = limit_joint;

		joint = RightUpLeg.gameObject.AddComponent(typeof(CharacterJoint)) as CharacterJoint;
		components.Add(joint);
		joint.connectedBody = BipPelvis.GetComponent<Rigidbody>();
		limit_joint = joint.lowTwistLimit;limit_joint.limit= -20;joint.lowTwistLimit = limit_joint;
		limit_joint = joint.highTwistLimit;limit_joint.limit= 70;joint.highTwistLimit = limit_joint;
		limit_joint = joint.swing1Limit;limit_joint.limit= 30;joint.swing1Limit = limit_joint;
		joint.axis = new Vector3(0,-1,0); 
		joint.swingAxis = new Vector3(0,0,-1);
		
		joint = LeftLowLeg.gameObject.AddComponent(typeof(CharacterJoint)) as CharacterJoint;
		components.Add(joint);
		joint.connectedBody = LeftUpLeg.GetComponent<Rigidbody>();
		// A twist range of -80 to 0 lets the lower leg bend to one side only. The left and right
		// swing axes point in opposite directions.
		limit_joint = joint.lowTwistLimit;limit_joint.limit= -80;joint.lowTwistLimit = limit_joint;
		limit_joint = joint.highTwistLimit;limit_joint.limit= 0;joint.highTwistLimit = limit_joint;
		limit_joint = joint.swing1Limit;limit_joint.limit= 0;joint.swing1Limit = limit_joint;
		joint.axis = new Vector3(0,0,-1); 
		joint.swingAxis = new Vector3(0,-1,0);

		joint = RightLowLeg.gameObject.AddComponent(typeof(CharacterJoint)) as CharacterJoint;
		components.Add(joint);
		joint.connectedBody = RightUpLeg.GetComponent<Rigidbody>();
		limit_joint = joint.lowTwistLimit;limit_joint.limit= -80;joint.lowTwistLimit = limit_joint;
		limit_joint = joint.highTwistLimit;limit_joint.limit= 0;joint.highTwistLimit = limit_joint;
		limit_joint = joint.swing1Limit;limit_joint.limit= 0;joint.swing1Limit = limit_joint;
		joint.axis = new Vector3(0,0,-1); 
		joint.swingAxis = new Vector3(0,1,0);
		
		
	}
	void DeleteCom(){
		
		for (int i = 0; i< components.Count;i++){
			// Skips entries that are already destroyed, since a destroyed Unity object tests as
			// false.
			if (components[i])Destroy(components[i]);
		}
		
		for (int i = 0; i< rigid_body_com.Count;i++){
			if (rigid_body_com[i])Destroy(rigid_body_com[i]);
		}
		
		// Removing this script last ends the ragdoll for this character, and the two lists go with
		// it.
		Destroy(GetComponent<sc_ragdoll>());
	}
}

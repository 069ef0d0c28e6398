/*
 * Lets the player board a raft, steer it with the movement axes and leave it onto a found cell,
 * while driving looping FMOD sounds and a wake particle effect. Entering the trigger as
 * "PlayerWatch" points the shared use button at this raft, and its ClickReporter boards the
 * player. LeaveRaft undoes the boarding steps. While the player is aboard, FixedUpdate moves the
 * rigidbody and pins the player to it. The shared raftLock flag on playerInteraction blocks
 * boarding a second raft at the same time.
 */
using UnityEngine;
using System.Collections;

public class CRaftBase : CWorldObjectBase {

	public Vector3 shiftButtonsPos;

	public float moveSpeed = 2.0f;
	public string useCommand;

	public bool isOnRaft = false;

	float h;
	float hR;
	float hA;
	float v;
	float vR;
	float vA;

    Vector3 playerMovement;
    Rigidbody playerRigidBody;

    private float rotY;
    
	public GameObject raftEffectObject;
    public ParticleSystem raftEffectSystem;
	public float RaftEffectDelay = 2.0f;

	[FMODUnity.EventRef]
	public string FMODEvent_raft_move_sound;
	FMOD.Studio.EventInstance FMODEventInstance_raft_move_sound;

	[FMODUnity.EventRef]
	public string FMODEvent_raft_idle_sound;
	FMOD.Studio.EventInstance FMODEventInstance_raft_idle_sound;

    Vector3 pos, newPos;

	/// <summary>
	/// Sound instances are created only for non-empty event paths. The wake coroutine starts here
	/// and runs for the raft's lifetime, whether anyone is aboard or not.
	/// </summary>
	public override void AfterAwake ()
	{
		if(FMODEvent_raft_move_sound.Length > 0){
			FMODEventInstance_raft_move_sound = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_raft_move_sound);
		}
		if(FMODEvent_raft_idle_sound.Length > 0){
			FMODEventInstance_raft_idle_sound = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_raft_idle_sound);
		}

        playerRigidBody = GetComponent<Rigidbody>();

		StartCoroutine(RaftEffect(RaftEffectDelay));
	}

	void OnDestroy(){
		FMODEventInstance_raft_idle_sound.stop (FMOD.Studio.STOP_MODE.IMMEDIATE);
		FMODEventInstance_raft_idle_sound.release ();

		FMODEventInstance_raft_move_sound.stop (FMOD.Studio.STOP_MODE.IMMEDIATE);
		FMODEventInstance_raft_move_sound.release ();
	}

	void OnTriggerEnter(Collider other){
		// Boarding is offered only when no raft is occupied. nearestRaft records which raft owns
		// the button, so leaving a different raft's trigger does not hide it.
		if(other.gameObject.CompareTag("PlayerWatch") && !isOnRaft && !CGameManager.manager.playerInteraction.raftLock){
			CGameManager.manager.useReporterButton.gameObject.transform.position = transform.position + shiftButtonsPos;
			CGameManager.manager.useReporterButton.gameObject.SetActive(true);
			CGameManager.manager.useReporterButton.name = useCommand;
			CGameManager.manager.useReporterButton.reportTo = gameObject;
			CGameManager.manager.nearestRaft = this;
		}
	}

	void OnTriggerExit(Collider other){
		if(other.gameObject.CompareTag("PlayerWatch")){
			if(CGameManager.manager.nearestRaft == this){
				CGameManager.manager.useReporterButton.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The name argument is not read. The lock is set first so that a repeated click returns early,
	/// and gravity is switched off because position writes, not physics, now carry the player.
	/// </summary>
	public void ClickReporter(string name){
		if(CGameManager.manager.playerInteraction.raftLock)
			return;

		CGameManager.manager.playerInteraction.raftLock = true;
		CGameManager.manager.playerInteraction.LockActions(true);
		CGameManager.manager.playerObject.transform.position = transform.position;
		CGameManager.manager.useReporterButton.gameObject.SetActive(false);
		isOnRaft = true;
		CGameManager.manager.uiRaftLeaveButton.SetActive(true);
        CGameManager.manager.playerObject.GetComponent<Rigidbody>().useGravity = false;
		CGameManager.manager.playerInteraction.animationController.SetBool("Rafting", true);

		FMODEventInstance_raft_idle_sound.start();

		CGameManager.manager.playerInventory.veslo.SetActive(true);
	}

	public void LeaveRaft(){
		bool found = false;
		// If no suitable cell is found near the raft, nothing is undone and the player stays
		// aboard.
		Vector3 p = CGameManager.manager.world.FindColorCellAround(transform.position, 0, true, 2, out found);
		if(found){
			CGameManager.manager.playerInventory.veslo.SetActive(false);
			CGameManager.manager.playerInteraction.animationController.SetBool("Rafting", false);
			CGameManager.manager.uiRaftLeaveButton.SetActive(false);
			isOnRaft = false;

			CGameManager.manager.playerInteraction.raftLock = false;
			CGameManager.manager.playerInteraction.LockActions(false);
			CGameManager.manager.playerObject.transform.position = p;
            CGameManager.manager.playerObject.GetComponent<Rigidbody>().useGravity = true;

			FMODEventInstance_raft_move_sound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			FMODEventInstance_raft_idle_sound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			playerMovement = Vector3.zero;
			raftEffectSystem.Stop();
		}
	}

	void FixedUpdate(){
		if(!isOnRaft)
			return;

		h = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("Horizontal");
        v = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("Vertical");

        hR = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("HorizontalView");
		vR = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("VerticalView");

		// PlayerTurn runs before PlayerMove, so it orients the wake from the previous physics
		// step's movement.
		PlayerTurn(hR, vR);
		PlayerMove(h, v);
	}

	void PlayerMove (float h, float v)
    {
        playerMovement.Set(h, 0f, v);
		playerMovement =  Quaternion.Euler(0, rotY, 0) * playerMovement;
        // Normalizing keeps diagonal input no faster than straight input. With h = 1, v = 1,
        // moveSpeed 2 and a 0.02 s step, the raft moves 0.04 units per step, the same as with h =
        // 1 alone.
        playerMovement = playerMovement.normalized * moveSpeed * Time.deltaTime;
        playerRigidBody.MovePosition(transform.position + playerMovement);
		// The player is held 0.9 units above the raft's position as it stands before MovePosition
		// takes effect.
		CGameManager.manager.playerObject.transform.position = transform.position + Vector3.up*0.9f;
        
		FMOD.Studio.PLAYBACK_STATE raft_move_state, raft_idle_state;

		if (FMODEventInstance_raft_move_sound.isValid()) {
			FMODEventInstance_raft_move_sound.getPlaybackState (out raft_move_state);
			FMODEventInstance_raft_idle_sound.getPlaybackState (out raft_idle_state);

			// Any non-zero axis counts as moving. The move sound restarts only if it is not
			// already playing or starting, and the idle sound fades. With no input, the wake
			// stops, the move sound fades and the idle sound resumes.
			if (h != 0 || v != 0) {
				if (raft_move_state == FMOD.Studio.PLAYBACK_STATE.STOPPED || raft_move_state == FMOD.Studio.PLAYBACK_STATE.STOPPING || raft_move_state == FMOD.Studio.PLAYBACK_STATE.SUSTAINING) {
					FMODEventInstance_raft_move_sound.start ();
					FMODEventInstance_raft_idle_sound.stop (FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
				}
			} else {
				raftEffectSystem.Stop();
				FMODEventInstance_raft_move_sound.stop (FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
				if (raft_idle_state == FMOD.Studio.PLAYBACK_STATE.STOPPED || raft_idle_state == FMOD.Studio.PLAYBACK_STATE.STOPPING || raft_idle_state == FMOD.Studio.PLAYBACK_STATE.SUSTAINING) {
					FMODEventInstance_raft_idle_sound.start ();
				}
			}
		}
    }

    void PlayerTurn (float h, float v)
    {
		if (playerMovement.normalized.magnitude > 0.0) {
			raftEffectObject.transform.rotation = Quaternion.LookRotation(-playerMovement.normalized);
		}
    }

    /// <summary>
    /// Every timer seconds while the raft is moving, this plays the wake with a 1 in 2 chance,
    /// since Random.Range(0, 2) yields 0 or 1. It then starts a fresh copy of itself to repeat.
    /// </summary>
    IEnumerator RaftEffect(float timer){
        yield return new WaitForSeconds(timer);

		if(playerMovement.normalized.magnitude > 0.0f){
            if(Random.Range(0, 2) == 0)
                raftEffectSystem.Play();
        }

        StartCoroutine(RaftEffect(timer));
    }
}

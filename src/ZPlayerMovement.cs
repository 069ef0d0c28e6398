/*
 * Moves and animates a rigidbody player from cross-platform input axes and runs a stick-driven
 * attack. FixedUpdate picks the speed from movementType, turns, moves and feeds the Animator,
 * while Update reads the attack stick and fires an attack that was queued during an attack-tagged
 * animation. PlayerMove writes the shared movement vector, and PlayerTurn reads the value from the
 * previous physics step.
 */
using UnityEngine;
using System;
using CyneVik;



/// <summary>
/// Класс описывает передвижения игрока в 3D пространстве
/// </summary>
public class ZPlayerMovement : MonoBehaviour 
{
	
	public GameObject graphicModel;
	public Animator animationController;

	/// <summary>
	/// Read only in FixedUpdate, and advanced by CycleMoveSpeed in the order croach, walk, run,
	/// croach.
	/// </summary>
	public CPlayerMovementType movementType; // Тип движения: Присед \ Ходьба \ Бег

	public float croachSpeed = 2f;
	public float walkSpeed = 4f;
	public float runSpeed = 8f;


	bool attackStarted = false;

	Vector3 playerMovement;
	Rigidbody playerRigidBody;
	/// <summary>
	/// Yaw in degrees, taken once in Awake. Movement input is rotated by it, and the body is turned
	/// to it minus 45.
	/// </summary>
	float rotY;

	[HideInInspector]
	public float moveSpeedCurrent;
    private bool actionsLock;

	float moveSpeed = 2f;
	Vector2 moveSpeedVec;
	// Movements axis
	float h, hR, hA; private Vector2 attackDir2D;
	float v, vR, vA;

	public ArrowGrower AttackArrowObject;

	public ZPlayerWeaponType currentWeaponType;


	/// <summary>
	/// Set when an attack is released during an attack-tagged animator state. Update fires it once
	/// that state ends, and any movement in PlayerMove clears it.
	/// </summary>
	[HideInInspector] private bool delayedAttackState = false;

	// ---


	void Awake()
	{
		try
		{
			Vector3 rot = transform.localRotation.eulerAngles;

			rotY = rot.y;
			
            
            this.playerRigidBody = this.GetComponent<Rigidbody>();
            
		} catch (Exception e) {}
	}


	void Update()
	{
        if (!actionsLock)
        {
			PlayerAttack();
        }

		if (delayedAttackState == true)
		{

			if(!this.animationController.GetCurrentAnimatorStateInfo(0).IsTag("attack"))
			{
				delayedAttackState = false;

				AnimateAttack(); 
				ExecuteAttack();

			}

		}
	}

	void FixedUpdate () 
	{

		// Выбираем скорость исходя из типа (бег / ходьба)
		if( movementType == CPlayerMovementType.croach ) moveSpeed = croachSpeed;
		else if (movementType == CPlayerMovementType.run) moveSpeed= runSpeed;
		else if (movementType == CPlayerMovementType.walk) moveSpeed = walkSpeed;

		h = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("Horizontal");
		v = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("Vertical");

		hR = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("HorizontalView");
		vR = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("VerticalView");

		PlayerTurn(hR, vR);

        if (!this.actionsLock)
        {
            // Movement is skipped while the base layer plays the state named MeleeAttack, but
            // Animating below still runs.
            if (!this.animationController.GetCurrentAnimatorStateInfo(0).IsName("MeleeAttack"))
            {
                PlayerMove(h, v);
            }
        }

        // Анимируем
        this.Animating( h, v);
	}

	void PlayerMove(float h, float v)
	{
		// Input is rotated by rotY and then normalized, so any non-zero stick gives full speed in
		// every direction. For example, with rotY 45, input (0, 1) becomes about (0.71, 0, 0.71);
		// at walk speed 4 and a 0.02 s physics step, the body moves 0.08 units.
		playerMovement.Set(h, 0f, v);

		// Нормализуем вектор относительно текущего поворота игрока
		playerMovement = Quaternion.Euler(0, rotY, 0) * playerMovement;

		// Нормализуем вектор с учетом времени
		playerMovement = playerMovement.normalized * this.moveSpeed * Time.deltaTime;

		if (playerMovement.normalized.magnitude > 0) 
		{
			delayedAttackState = false;
		}

		this.playerRigidBody.MovePosition(transform.position + playerMovement);
	}

	/// <summary>
	/// The model faces the movement direction, and the root transform is set to rotY minus 45.
	/// Nothing changes when the last movement was zero.
	/// </summary>
	void PlayerTurn(float h, float v)
	{

		// необходимо для фикса графического баланса сетки 3D модели (угол на 45 влевов сравнению с трансформом гружекта)
		Quaternion offsetAngle = Quaternion.Euler(0, rotY - 45, 0);

		// Проверяем ,что игрок что-то делает
		if (playerMovement.normalized.magnitude > 0)
		{
			// Поворачиваем графику на направление движения
			graphicModel.transform.rotation = Quaternion.LookRotation(playerMovement.normalized);

			// Поворачиваем трансформ объекта на смещение угла
			transform.rotation = offsetAngle;
		}

	}

	public void CycleMoveSpeed()
	{
		if (this.movementType == CPlayerMovementType.croach) {this.movementType = CPlayerMovementType.walk;}
		else if (this.movementType == CPlayerMovementType.walk) {this.movementType = CPlayerMovementType.run;}
		else if (this.movementType == CPlayerMovementType.run) {this.movementType = CPlayerMovementType.croach;}
	}

	void Animating(float h, float v)
	{
		moveSpeedVec.x = h;
		moveSpeedVec.y = v;

		// The normalized value of a zero vector is zero, so this is either 0 or the full
		// moveSpeed; for example, h 0.3 while running gives 8.
		this.moveSpeedCurrent = moveSpeedVec.normalized.magnitude * this.moveSpeed;
		this.animationController.SetFloat("MoveSpeed", (moveSpeedVec.normalized.magnitude * this.moveSpeed));

		this.animationController.SetBool("IsJumping", false);

		if (h != 0 || v != 0)
		{
			this.animationController.SetBool("IsMoving", true );
		}
		else
		{
			this.animationController.SetBool("IsMoving", false );
		}

	}

	void AnimateAttack()
	{

		// Only the two sword types trigger an animation, and AttackType is always set to 3 for
		// them.
		if (this.currentWeaponType == ZPlayerWeaponType.swordfast || this.currentWeaponType == ZPlayerWeaponType.swordlong)
		{
			this.animationController.SetTrigger("Attack");
			this.animationController.SetInteger("AttackType", 3);
		}

	}

	/// <summary>
	/// Метод описывает поведения кнопки атаки: направление удара и левые workarounds вроде инвентаря и прочего.
	/// </summary>
	private void PlayerAttack()
    {
        hA = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("HorizontalA");
        vA = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("VerticalA");
        // There are three paths. Releasing AttackShort fires at once; holding the stick past 0.6
        // on an axis starts aiming; once aiming, letting both axes fall under 0.2 fires. The gap
        // between 0.6 and 0.2 means a stick resting just past 0.2 neither fires nor starts a new
        // aim.
        if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonUp("AttackShort"))
        {
			this.AttackArrowObject.gameObject.SetActive(false);

			attackStarted = false;

			if (!this.animationController.GetCurrentAnimatorStateInfo(0).IsTag("attack"))
			{
				

				AnimateAttack();
				ExecuteAttack();
			}
			else
			{
				delayedAttackState = true;
			}

        }
        else if (this.attackStarted)
        {
            if (Mathf.Abs(vA) < 0.2f && Mathf.Abs(hA) < 0.2f)
            {
                
				this.attackStarted = false;
				this.AttackArrowObject.gameObject.SetActive(false);

				if (!this.animationController.GetCurrentAnimatorStateInfo(0).IsTag("attack"))
				{
					

					AnimateAttack();
					ExecuteAttack();
				}
				else
				{
					delayedAttackState = true;
				}
            }
            else
            {
                // The axes are stored swapped, and LookAt aims from the body at (-vA, 0, hA); the
                // extra 135-degree turn about up then sets the model's final heading. The model
                // turns only while the base layer is in an idle-tagged state.
                this.attackDir2D.x = vA;
                this.attackDir2D.y = hA;

				if (this.animationController.GetCurrentAnimatorStateInfo(0).IsTag("idle"))
				{
					this.graphicModel.transform.transform.LookAt(this.transform.position + new Vector3(-attackDir2D.x, 0, attackDir2D.y));
					this.graphicModel.transform.RotateAround(graphicModel.transform.position, Vector3.up, 135);
			    }

                this.AttackArrowObject.gameObject.SetActive(true);
            }
        }
        else if (!this.attackStarted)
        {
            if (Mathf.Abs(vA) > 0.6f || Mathf.Abs(hA) > 0.6f)
            {
                this.attackDir2D.x = vA;
                this.attackDir2D.y = hA;

                this.attackStarted = true;
            }
        }
    }

	void ExecuteAttack()
	{
	
	}
}

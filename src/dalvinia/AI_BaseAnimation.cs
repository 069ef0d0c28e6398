using UnityEngine;

namespace dalvinia
{
    /// <summary>
    /// I used it like this: AI_BaseAnimation aifn = myCollider.GetComponentInParent<AI_BaseAnimation>();
    /// if (aifn != null) {} else { do other things probably }
    /// this way I immediately know if this collider is from an animatable object
    /// </summary>
    public class AI_BaseAnimation : MonoBehaviour
    {
        #region Параметры в инспекторе
        public Animator animController;
        public GameObject graphicObject;
        public AI_Movement movement;    
        #endregion

        private bool needAnimation = true;

        /// <summary>
        /// При включении просто ставим все двигательные анимации в false
        /// </summary>
        public void OnEnable()
        {
            // Parameter names must match the Animator exactly, case included: "isDead" and
            // "IsMoving" differ in case.
            animController.SetBool("isDead", false);
            animController.SetBool("IsMoving", false);
        }

        public void Update()
        {
            if (!needAnimation) return;

            // ОБРАБОТКА ДВИЖЕНИЙ!
            // присваивание всех параметров движения в аниматор                
            if (movement.GetVelocity().magnitude > 0.0f)
            {
                animController.SetBool("IsMoving", true);
                animController.SetFloat("MoveSpeed", movement.GetVelocity().magnitude);
            }
            else
            {
                // Reached only at zero velocity, since magnitude is never negative, so MoveSpeed
                // is written as 0.
                animController.SetBool("IsMoving", false);
                animController.SetFloat("MoveSpeed", movement.GetVelocity().magnitude);
            }
        }

        public void AnimateAttack()
        {
            // While needAnimation is true, the next Update rewrites IsMoving from velocity, so
            // this holds only until then.
            animController.SetBool("IsMoving", true); // Чтобы быстро убежать после атаки)
            animController.SetTrigger("Attack");
        }

        public void AnimateDeath()
        {
            // Cleared first so Update stops rewriting movement parameters over the death
            // animation.
            needAnimation = false; // иначе анимация запустится обратно                
            animController.SetTrigger("Death");
            animController.SetBool("isDead", true);
        }

        public void AnimateEat()
        {
            // Each call starts its own coroutine; calls at 0 s and 1 s both end with Eat cleared
            // at 2 s.
            StartCoroutine(EatingEn());
        }

        public void AnimateStagger()
        {
            animController.SetTrigger("Stagger");
        }

        public void AnimateKnockdownDown()
        {
            // Stays true until AnimateKnockdownDownUp clears it.
            animController.SetBool("KnockDown", true);
        }
        public void AnimateKnockdownDownUp()
        {
            animController.SetBool("KnockDown", false);
        }

        System.Collections.IEnumerator EatingEn()
        {
            animController.SetBool("Eat", true);
            yield return new WaitForSeconds(2.0f);
            animController.SetBool("Eat", false);
        }

        /// <summary>
        /// Не стоит использовать, потому что обычно здесь должна задваться полноценная мб даже сложная анимация, 
        /// нельзя её прописать как выражение аниматора
        /// Универсальная анимация, задумка заранее устанавливать в аниматоре "Something =  Anim".
        /// </summary>
        public void AnimateMovement()
        {
            animController.SetBool("IsMoving", true);  
        }   
    }
}

/*
 * Drives a character's Animator from its CharacterMotor. Each frame it writes normalised velocity,
 * sprint, rotation and grounded parameters. It also fires one-shot triggers for jumps, landings,
 * resource hits, long airtime and idle variations. The motor and interaction events are static and
 * shared by every character, so each handler compares the event's caller or victim with its own
 * object before setting a trigger. Idle variations are drawn from a list of played flags that is
 * rebuilt in Start and again once every variation has played, so no variation repeats until all
 * have played.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Character
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(CharacterMotor))]
    ///////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Triggers animations in animator and keeps track of them so they can be triggered from other scripts.
    /// </summary>
    public class CharacterAnimations : MonoBehaviour
    {
        /// <summary>
        /// Both references are cached once in Start from the components that the RequireComponent
        /// attributes keep on this object.
        /// </summary>
        Animator anim;
        CharacterMotor c;
        public bool debug;

        [Header("Make sure you have right numbers")]
        public int idleVariations = 0;
        /// <summary>
        /// One flag per idle variation, set to true once that variation has played in the current
        /// cycle; its length matches idleVariations as it was at the last reset.
        /// </summary>
        List<bool> playedVaritionsIndeces;

        // Readonly
        [Header("Read Only")]
        public bool idling;

        Vector3 vel;
        public float inAirMinimumTime = 1.0f;
        public float idlingEventIntervals = 5f;
        /// <summary>
        /// Counts down while idling; starting at 5 means the first idle variation comes about five
        /// seconds after the character stops.
        /// </summary>
        float idlingTimer = 5f;
        /// <summary>
        /// Latch that lets InAir fire only once per airborne stretch; CheckIfInAir re-arms it when
        /// the motor's timer is back at or below the threshold.
        /// </summary>
        bool inAirOnce = true;


        void Start()
        {
            anim = GetComponent<Animator>();
            c = GetComponent<CharacterMotor>();
            ResetNotPlayedIdleVariations();
        }


        /// <summary>
        /// The events are static, so these handlers hear every character's jumps and landings and
        /// filter by caller; OnDisable removes the same handlers so a disabled component stops
        /// reacting.
        /// </summary>
        void OnEnable()
        {

            CharacterMotor.OnJump += Jump;
            CharacterMotor.OnDoubleJump += DoubleJump;
            CharacterMotor.OnLandLight += LandLight;
            CharacterMotor.OnLandHeavy += LandHeavy;
            CharacterToCharacterInteractions.OnHitByResource += HitByResource;
        }
        void OnDisable()
        {
            CharacterMotor.OnJump -= Jump;
            CharacterMotor.OnDoubleJump -= DoubleJump;
            CharacterMotor.OnLandLight -= LandLight;
            CharacterMotor.OnLandHeavy -= LandHeavy;
            CharacterToCharacterInteractions.OnHitByResource -= HitByResource;
        }


        ///////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Updates animator parameters: floats, bools, etc.
        /// </summary>
        void Update()
        {

            // On a platform, the motor's Movement scaled by frame time replaces controllerVelocity
            // as the speed source.
            vel = c.controllerVelocity;
            if (c.onPlatform)
            {
                vel = c.Movement * Time.deltaTime;
            }
            // Each velocity axis is divided by its motor limit, e.g. vel.z 3 with speedForward 6
            // gives VelocityForward 0.5; a limit of zero would make the parameter infinite or NaN.
            anim.SetFloat("VelocityForward", vel.z / c.speedForward);
            anim.SetFloat("InputSprint", c.sprint);
            anim.SetFloat("VelocityDownward", vel.y / c.currentGravity);
            anim.SetFloat("VelocitySideways", vel.x / c.speedHorizontal);
            // Angular velocity is clamped into -1..1, so 2.5 becomes 1.
            anim.SetFloat("Rotation", Mathf.Clamp(c.angularVelocity, -1, 1));
            anim.SetBool("Grounded", c.grounded);

            CheckIfIdling();
            CheckIfInAir();

        }
        void HitByResource(CharacterInput victim, float power)
        {
            // The victim is compared with this object's CharacterInput, fetched on each hit, so
            // only the character that was struck plays the reaction.
            if (victim == GetComponent<CharacterInput>())
            {
                anim.SetTrigger("HitByResource");
            }
        }
        void CheckIfIdling()
        {
            // Idle means grounded with a forward controller speed under 0.01; moving only sideways
            // does not end idling.
            if (Mathf.Abs(c.controllerVelocity.z) < 0.01f && c.grounded)
            {
                idling = true;
                idlingTimer -= Time.deltaTime;
                // When the countdown expires, a variation is requested only if layer 0 is not
                // already in IdleVariation. Either way the next wait is the interval plus up to
                // half again, e.g. 5 gives 5 to 7.5 seconds.
                if (idlingTimer < 0)
                {
                    if (!anim.GetCurrentAnimatorStateInfo(0).IsName("IdleVariation"))
                    {
                        IdleRandomAnimation();
                    }
                    idlingTimer = idlingEventIntervals + Random.Range(0f, idlingEventIntervals / 2);
                }
            }
            else
            {
                idling = false;
                // Any forward movement or leaving the ground restarts the full interval.
                idlingTimer = idlingEventIntervals;
            }
        }
        void CheckIfInAir()
        {
            // InAir fires once when the motor's airtime first exceeds inAirMinimumTime, so hops
            // shorter than the threshold never trigger it.
            if (c.inAirTimer > inAirMinimumTime)
            {
                if (inAirOnce)
                {
                    inAirOnce = false;
                    anim.SetTrigger("InAir");
                }
            }
            else
            {
                inAirOnce = true;
            }
        }

        void Jump(GameObject caller)
        {
            if (caller == this.gameObject)
            {
                anim.SetTrigger("Jump");
            }
        }
        void DoubleJump(GameObject caller)
        {
            if (caller == this.gameObject)
            {
                anim.SetTrigger("DoubleJump");
            }
        }
        void LandLight(GameObject caller)
        {
            if (caller == this.gameObject)
            {
                anim.SetTrigger("LandLight");
            }
        }

        void LandHeavy(GameObject caller)
        {
            if (caller == this.gameObject)
            {
                anim.SetTrigger("LandHeavy");
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Plays a random idle animation if one has not been played yet. When all have been played, calls ResetNotPlayedIdleVariations
        /// and starts over.
        /// </summary>
        void IdleRandomAnimation()
        {
            // Variations start only from the plain Idle state on layer 0; otherwise the call does
            // nothing and CheckIfIdling waits a new interval.
            if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Idle")) return;
            if (idleVariations > 0)
            {
                // When every flag is set, the list is rebuilt and nothing plays on this call; the
                // next variation comes after the following timer interval.
                if (GetRemainingNotPlayedIdleVariations() < 1)
                {
                    ResetNotPlayedIdleVariations();
                    return;
                }
                // A random index is tried first; if it has already played, the first unplayed
                // index is used instead, e.g. flags [true,false,true] with a roll of 0 picks 1.
                int idx = Random.Range(0, playedVaritionsIndeces.Count);
                if (playedVaritionsIndeces[idx])
                {
                    for (int i = 0; i < playedVaritionsIndeces.Count; i++)
                    {
                        if (playedVaritionsIndeces[i] == false)
                        {
                            idx = i;
                            break;
                        }
                    }
                }
                if (debug) Debug.Log("IdleVariation not played yet: " + idx + " marking as played..");
                playedVaritionsIndeces[idx] = true;
                // The index reaches the Animator as a float, so the controller's variation states
                // must match indices 0 to idleVariations minus one.
                anim.SetFloat("IdleVariationNumber", idx);
                anim.SetTrigger("IdleVariationTrigger");
                if (debug) Debug.Log("Playing random idle animation " + idx);
            }
        }


        ///////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Creates a new list containing falses. Doesn't actually reset anything in the animation controller,
        /// the animation controller stays at the last playing animation until if switches to something else.
        /// </summary>
        void ResetNotPlayedIdleVariations()
        {
            // Builds a fresh list sized by idleVariations at call time; with zero variations the
            // list stays empty.
            playedVaritionsIndeces = new List<bool>();
            for (int i = 0; i < idleVariations; i++)
            {
                playedVaritionsIndeces.Add(false);
            }
            if (debug) Debug.Log("Reset not played idle variations ");
        }


        ///////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Get the amount of remaining not played idle animations
        /// </summary>
        int GetRemainingNotPlayedIdleVariations()
        {
            // Counts the false flags, giving 0 for a list that is empty or fully played.
            int r = 0;
            for (int i = 0; i < playedVaritionsIndeces.Count; i++)
            {
                if (!playedVaritionsIndeces[i])
                {
                    r++;
                }
            }
            return r;
        }

    }
}

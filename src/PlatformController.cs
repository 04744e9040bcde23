/*
 * Moves its object smoothly toward a target point and keeps a list of current collisions. MoveTo
 * sets a target that Update follows with SmoothDamp while Active is true. Clearing Active pauses
 * the move without cancelling it. The collision callbacks fill and empty the list that Triggered
 * and IsPresent read. Those callbacks can be filtered to top-side contacts only.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformController : MonoBehaviour {
        private Vector3 origin;
        private Vector3 destination;
        private bool moving;
        private float MoveTime;
        private float speedLimit;
        private bool triggered;

        public bool Active = true;

        /// <summary>
        /// Velocity state carried between SmoothDamp calls; it persists across MoveTo calls.
        /// </summary>
        private Vector3 MovementVelocity = Vector3.zero;

        public bool Idle
        {
                get
                {
                        return !moving;
                }
        }

        public Vector3 Origin
        {
                get
                {
                        return origin;
                }
        }

        public Vector3 Destination
        {
                get
                {
                        return destination;
                }
        }

        public void MoveTo(Vector3 Location)
        {
                // Defaults: a smoothing time of 1 second and a speed limit of 1.5 units per
                // second.
                MoveTo(Location, 1);
        }

        public void MoveTo(Vector3 Location, float time)
        {
                MoveTo(Location, time, 1.5f);
        }

        public void MoveTo(Vector3 Location, float time, float SpeedLimit)
        {
                // Origin is wherever the object is when the move is issued, not the first position
                // it had.
                origin = gameObject.transform.position;
                moving = true;
                destination = Location;
                MoveTime = time;
                speedLimit = SpeedLimit;
        }

        public void Return()
        {
                // Goes back to where the latest move started; after arriving, a second Return
                // heads to the previous destination.
                MoveTo(origin);
        }

        public void Return(float time)
        {
                MoveTo(origin, time);
        }

        public void Return(float time, float SpeedLimit)
        {
                MoveTo(origin, time, SpeedLimit);
        }

        void Update()
        {
                if (Active)
                {
                        if (moving)
                        {
                                // Update only steps while both Active and moving are set; setting
                                // Active to false freezes the object but keeps the pending
                                // destination.
                                if (Vector3.Distance(gameObject.transform.position, destination) > 0.02f)
                                {
                                        gameObject.transform.position = Vector3.SmoothDamp(gameObject.transform.position, destination, ref MovementVelocity, MoveTime, speedLimit);
                                }
                                else
                                {
                                        // Within 0.02 units, the object snaps exactly onto the
                                        // destination and the move ends, which is what makes Idle
                                        // true.
                                        gameObject.transform.position = destination;
                                        moving = false;
                                }
                        }
                }
        }

       public bool TopOnly = false;

       public bool Triggered
       {
           get
           {
               return triggered;
           }
       }

       private List<Collision> TriggeredBy = new List<Collision>();

       public List<Collision> TriggerList
       {
           get
           {
               return TriggeredBy;
           }
       }

       void OnCollisionEnter(Collision collision)
       {
           AddCollision(collision);
       }

       void OnCollisionExit(Collision collision)
       {
           RemoveCollision(collision);
       }

       public void AddCollision(Collision collision)
       {

           // With TopOnly set, only contacts that GameController reports as coming from the Top
           // side are recorded.
           if (TopOnly && GameController.SideofCollision(collision) != GameController.CollisionSide.Top)
               return;

           TriggeredBy.Add(collision);
           triggered = true;
       }

       public void RemoveCollision(Collision collision)
       {
           // Removes the first entry from the same GameObject; breaking at once avoids continuing
           // the foreach over a list that has just changed.
           foreach (Collision c in TriggeredBy)
           {
               if (c.gameObject == collision.gameObject)
               {
                   TriggeredBy.Remove(c);
                   break;
               }
           }
           // Triggered clears only once no recorded contacts remain.
           if (TriggeredBy.Count == 0)
               triggered = false;
       }
       public bool IsPresent(string TargetTag)
       {
           // Entries whose collider is gone are pruned. Removing during a foreach invalidates the
           // enumerator, so the loop breaks and starts again until a full pass makes no removal.
           bool retry = true;
           while (retry)
           {
               retry = false;
               foreach (Collision c in TriggeredBy)
               {
                   if (c.collider == null)
                   {
                       TriggeredBy.Remove(c);
                       retry = true;
                       break;
                   }

                   if (c.gameObject.tag == TargetTag)
                       return true;
               }
           }
           return false;
        
       }
}

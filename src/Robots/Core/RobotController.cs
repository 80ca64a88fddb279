/*
 * Holds the current robot puppet, reparents it under this object in this object's scene, and
 * tracks which spots it has visited. KillRobot destroys the puppet and forgets its visited spots.
 * Face expression loading returns a coroutine that ends once the robot reports them loaded or is
 * gone, or returns null when there is nothing to load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Robots.Robot;
using UnityEngine.SceneManagement;

namespace Robots.Core
{
    public class RobotController : MonoBehaviour
    {
        [NonSerialized] Transform m_Transform;

        HashSet<SpotType> m_SpotsVisited;

        public Robots.Robot.RoboPuppet Robot { get; private set; }
        
        public Transform Transform
        {
            get { return m_Transform = m_Transform ?? GetComponent<Transform>(); }
        }

        HashSet<SpotType> SpotsVisited
        {
            get
            {
                m_SpotsVisited = m_SpotsVisited ?? new HashSet<SpotType>();
                return m_SpotsVisited;
            }
        }

        public YieldInstruction LoadFaceExpressions( SpotFaceExpressionGroup group )
        {
            YieldInstruction yieldInstruction = null;
            
            // Uses Unity's truth test, so a missing group or a destroyed robot returns null and
            // nothing loads.
            if( group && Robot )
            {
                FaceExpressionType[] types = group.IncludeAllFaceExpressions
                    ? FaceUtil.FaceExpressionTypes
                    : group.FaceExpressionTypes;

                Robot.LoadFaceExpressions( types );
                
                yieldInstruction = StartCoroutine( AwaitLoadFaceExpressions( types ) );
            }

            return yieldInstruction;
        }

        public bool HasVisitedSpot( SpotType spotType )
        {
            return SpotsVisited.Contains( spotType );
        }

        public void MarkSpotVisited( SpotType spotType )
        {
            SpotsVisited.Add( spotType );
        }

        public void RestoreRestPose()
        {
            if( Robot )
            {
                const int DURATION_IN_FRAMES = 45;

                Robot.RestPointAnimator.RestoreRestPose( DURATION_IN_FRAMES );
                Robot.LookAt( null );
            }
        }

        public void SetRobot( RoboPuppet robot )
        {
            Robot = robot;

            // Move Robot to core managed scene.
            Robot.Transform.parent = null;
            SceneManager.MoveGameObjectToScene( Robot.gameObject, gameObject.scene );
            Robot.Transform.parent = Transform;
            
            // Resets the local pose so the robot sits exactly on this object.
            Robot.Transform.localPosition = Vector3.zero;
            Robot.Transform.localRotation = Quaternion.identity;
            Robot.Transform.localScale = Vector3.one;

            Robot.gameObject.SetActive( true );
        }

        public void KillRobot()
        {
            if( Robot != null )
            {
                GameObject.Destroy( Robot.gameObject );
                Robot = null;
                // Clearing the set starts the next robot with no visited spots, and it is rebuilt
                // on next use.
                m_SpotsVisited = null;
            }
        }

        IEnumerator AwaitLoadFaceExpressions( FaceExpressionType[] types )
        {
            // Also stops if the robot is destroyed during the wait.
            while ( Robot && !Robot.FaceExpressionsAreLoaded( types ) )
            {
                yield return null;
            }
        }
    }
}

/*
 * Prepares the robot puppet found under this object and hands it to the world. On first access the
 * puppet is activated and loose parts are attached to their closest prongs. The puppet is made
 * detachable only if none attached. StartRobot then points touch areas at the world camera, gives
 * the robot to the RobotController and loads every face expression on its heads.
 */
using UnityEngine;
using TalsaVio;
using CalterelTouch;
using Robots.Robot;

namespace Robots.Core
{
    public class RobotStarter : MonoBehaviour
    {
        RoboPuppet m_Robot;

        public void StartRobot( WorldController world, SpotController spot )
        {
            // Without a world nothing happens.
            if( world )
            {
                SetTouchAreaCameras( world.CameraController.Camera );
                world.RobotController.SetRobot( Robot );
                LoadFaceExpressions( FaceUtil.FaceExpressionTypes );
            }
        }

        RoboPuppet Robot
        {
            get
            {
                if( !m_Robot )
                {
                    m_Robot = GetComponentInChildren<RoboPuppet>( true );
                    // An inactive robot lists no limbs, so it is activated before its parts go on.
                    m_Robot.gameObject.SetActive( true );
                    m_Robot.SetPartsDetachable( !FindAndAttachParts( m_Robot ) );
                }

                return m_Robot;
            }
        }
        
        void Awake()
        {
            // Reading Robot here runs the setup during Awake, before Start turns this object off.
            Robot.gameObject.SetActive( true );
        }
        
        void Start()
        {
            gameObject.SetActive( false );
        }

        bool FindAndAttachParts( RoboPuppet robot )
        {
            var didFindAndAttachParts = false;

            foreach( var part in GetComponentsInChildren<Part>() )
            {
                var closestProng = robot.FindClosestProng( part.Position, true );

                // Parts with no prong found are left unattached.
                if( closestProng )
                {
                    robot.AttachPart( part, closestProng );
                    didFindAndAttachParts = true;
                }
            }

            return didFindAndAttachParts;
        }

        void SetTouchAreaCameras( Camera camera )
        {
            // Includes inactive touch areas so they also use the world camera.
            var touchAreas = GetComponentsInChildren<TouchArea>( true );

            foreach( var touchArea in touchAreas )
            {
                touchArea.Camera = camera;
            }
        }

        void LoadFaceExpressions( FaceExpressionType[] faceExpressionTypes )
        {
            // Passing true includes inactive heads.
            var heads = Robot.PartsContainer.GetComponentsInChildren<Head>( true );

            foreach( var head in heads )
            {
                head.FaceLoader.Load( faceExpressionTypes );
            }
        }
    }
}

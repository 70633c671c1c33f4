/*
 * Keeps a camera's view, projection and world matrices and eases its orbit angles toward targets
 * derived from a thumbstick value. The Position and Lookat setters rebuild the view from both
 * points with Up as the up vector. The clip-plane and aspect setters rebuild the 45-degree
 * perspective projection, and InitCamera sets the defaults both depend on. RotateCameraHoriz moves
 * angleAroundY by at most 2 degrees per call and places the camera by rotating
 * Global.CAM_DEFAULT_TO_ORIGIN about Y, so repeated calls give a smooth swing. RotateCameraVert
 * steps angleAroundX the same way.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace TelreVik
{
    public class Camera
    {
        /// <summary>
        /// Bounds and resting value, in degrees, for the target that RotateCameraVert computes; a
        /// thumb value of -1 maps to the max and +1 to the min.
        /// </summary>
        const float CAMERA_MIN_HORIZ_ANGLE = 0f;
        const float CAMERA_MAX_HORIZ_ANGLE = 180f;

        const float CAMERA_DEFAULT_HORIZ_ANGLE = 45f;
        const float CAMERA_MAX_HORIZ_ACCEL = 2f; //degrees per frame (at 60fps)


        /// <summary>
        /// Bounds and resting value, in degrees, for the target that RotateCameraHoriz computes
        /// from the thumbstick.
        /// </summary>
        const float CAMERA_MIN_VERT_ANGLE = 0f;
        const float CAMERA_MAX_VERT_ANGLE = 180f;

        const float CAMERA_DEFAULT_VERT_ANGLE = 45f;
        const float CAMERA_MAX_VERT_ACCEL = 2f; //degrees per frame (at 60fps)
        
        /// <summary>
        /// Eye point in world space; the view is built from it and lookat.
        /// </summary>
        Vector3 position;
        public float FarPlane
        {
            get { return farPlane; }
            // Each of these setters rebuilds only the projection; InitCamera would put the
            // value, the angle and the position back to their defaults.
            set { farPlane = value; projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45), aspectRatio, nearPlane, farPlane); }
        }
        public float NearPlane
        { 
            get { return nearPlane; }
            set { nearPlane = value; projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45), aspectRatio, nearPlane, farPlane); }
        }
        public float AspectRatio
        { 
            get { return aspectRatio; }
            set { aspectRatio = value; projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45), aspectRatio, nearPlane, farPlane); }
        }
        public Vector3 Lookat
        {
            get { return lookat; }
            set 
            { 
                lookat = value;
                view = Matrix.CreateLookAt(position, lookat, Vector3.Up);
            }
        }
        public Vector3 Position
        {
            get { return position; }
            set 
            {
                position = value;
                view = Matrix.CreateLookAt(position, lookat, Vector3.Up);
            }
        }
        public Matrix Projection
        {
            get { return projection; }
            set { projection = value; }
        }
        /// <summary>
        /// Storing a matrix here leaves the fields it was built from untouched, and the next
        /// Position or Lookat set replaces the view.
        /// </summary>
        public Matrix View
        {
            get { return view; }
            set { view = value; }
        }
        public Matrix World
        {
            get { return world; }
            set { world = value; }
        }
        /// <summary>
        /// XNA multiplies row vectors, so this order applies world first, then view, then
        /// projection.
        /// </summary>
        public Matrix WoldViewProj
        {
            get { return world * view * projection; }
        }
        public float AngleAroundX
        {
            get { return angleAroundX; }
        }
        public float AngleAroundY
        {
            get { return angleAroundY; }
        }
        /// <summary>
        /// Rotation about Y by 90 minus angleAroundY degrees. At the default 45 this is a 45-degree
        /// turn, and at 90 it is the identity, which leaves CAM_DEFAULT_TO_ORIGIN unrotated.
        /// </summary>
        public Matrix Mtx90MinusRotY
        {
            get { return Matrix.CreateRotationY(MathHelper.ToRadians(90 - angleAroundY)); }
        }

        /// <summary>
        /// Orbit angles in degrees; angleAroundX starts at 0, since InitCamera sets only
        /// angleAroundY.
        /// </summary>
        float angleAroundX;
        float angleAroundY;
        /// <summary>
        /// Last target computed by either rotate method; each call writes it before reading it.
        /// </summary>
        float desiredRotation;

        Vector3 lookat;
        Matrix world, view, projection;
        float aspectRatio, nearPlane, farPlane;

        public Camera()
        {
            // InitCamera builds the view from lookat, so lookat has to be set first.
            lookat = Vector3.Zero;

            InitCamera();
        }

        private void InitCamera()
        {
            aspectRatio = 4f/3f;
            nearPlane = 1f;
            farPlane = 1000f;

            angleAroundY = 45;
            // Same transform as Mtx90MinusRotY, so the starting position matches what
            // RotateCameraHoriz produces at 45 degrees.
            position = Vector3.Transform(Global.CAM_DEFAULT_TO_ORIGIN, Matrix.CreateRotationY(MathHelper.ToRadians(90 - angleAroundY)));
            
            view = Matrix.CreateLookAt(position, lookat, Vector3.Up);
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45), aspectRatio, nearPlane, farPlane);
            world = Matrix.Identity;

            desiredRotation = 0.0f;
        }

        /// <summary>
        /// Eases angleAroundX toward a target chosen from thumbAngle, worked as in
        /// RotateCameraHoriz with the same 0, 45 and 180 bounds and the same 2-degree step; only
        /// the angle changes here.
        /// </summary>
        public void RotateCameraVert(float thumbAngle)
        {
            if(thumbAngle == 0)
                desiredRotation = CAMERA_DEFAULT_HORIZ_ANGLE;
            else
            {
                if (thumbAngle < 0)
                    desiredRotation = CAMERA_DEFAULT_HORIZ_ANGLE + (-1*thumbAngle)*(CAMERA_MAX_HORIZ_ANGLE - CAMERA_DEFAULT_HORIZ_ANGLE);
                else
                    desiredRotation = CAMERA_DEFAULT_HORIZ_ANGLE - (thumbAngle)*(CAMERA_DEFAULT_HORIZ_ANGLE-CAMERA_MIN_HORIZ_ANGLE);
            }
            float delta = desiredRotation - angleAroundX;

            delta = MathHelper.Clamp(delta, -CAMERA_MAX_HORIZ_ACCEL, CAMERA_MAX_HORIZ_ACCEL);
            angleAroundX += delta;
        }

        /// <summary>
        /// Controls passes the right stick's X value, so thumbAngle lies in -1..1, and letting go
        /// of the stick draws the camera back to 45 degrees.
        /// </summary>
        public void RotateCameraHoriz(float thumbAngle)
        {
            if (thumbAngle == 0)
                desiredRotation = CAMERA_DEFAULT_VERT_ANGLE;
            else
            {
                // With thumbAngle -0.5 the target is 45 + 0.5 * 135 = 112.5, and with +0.5 it is
                // 45 - 0.5 * 45 = 22.5; -1 and +1 reach 180 and 0.
                if (thumbAngle < 0)
                    desiredRotation = CAMERA_DEFAULT_VERT_ANGLE + (-1 * thumbAngle) * (CAMERA_MAX_VERT_ANGLE - CAMERA_DEFAULT_VERT_ANGLE);
                else
                    desiredRotation = CAMERA_DEFAULT_VERT_ANGLE - (thumbAngle) * (CAMERA_DEFAULT_VERT_ANGLE - CAMERA_MIN_VERT_ANGLE);
            }

            float delta = desiredRotation - angleAroundY;

            // Clamping the step to ±2 degrees means going from 45 to 112.5 takes 34 calls: 33
            // steps of 2 and a last step of 1.5.
            delta = MathHelper.Clamp(delta, -CAMERA_MAX_VERT_ACCEL, CAMERA_MAX_VERT_ACCEL);
            angleAroundY += delta;

            //need to rotate the position about the lookat here
            position = Vector3.Transform(Global.CAM_DEFAULT_TO_ORIGIN, Mtx90MinusRotY);
            view = Matrix.CreateLookAt(position, lookat, Vector3.Up);
        }
    }
}

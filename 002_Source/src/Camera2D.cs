/*
 * Tracks a 2D view over the world: a centre position, rotation and per-axis zoom. These are turned
 * into a view matrix for drawing and a world-space rectangle of what the viewport shows. Zoom can
 * be set instantly with setZoom, or eased with setTargetZoom, after which Update must run each
 * frame to move zoom toward the target. The visible rectangle is cached and recomputed by
 * updateVisibleRectangle, which setZoom, setPosition, Update and getVisibleRectangle call.
 */
#region Using Directives
using System;

using Microsoft.Xna.Framework;		//the main xna framework
using Microsoft.Xna.Framework.Audio;		//this is for the sounds
using Microsoft.Xna.Framework.Content;		//this is for loading content
using Microsoft.Xna.Framework.Graphics;		//for doing graphics and drawing
using Microsoft.Xna.Framework.Input;
#endregion


namespace Ikaroids
{
    class Camera2D
    {
        protected float viewportWidth;
        protected float viewportHeight;
        protected Vector2 position;
        protected float rotation;
        protected Vector2 zoom;
        protected Vector2 targetZoom;

        /// <summary>
        /// Half the viewport size, kept in step by the viewport setters; it is used to put the
        /// camera position at the middle of the screen.
        /// </summary>
        protected Vector2 screenCentre;
        /// <summary>
        /// screenCentre divided by zoom, that is the half-viewport measured in world units; it is
        /// recomputed before each use.
        /// </summary>
        protected Vector2 origin;
        protected TRectangleF visibleRectangle;

        /// <summary>
        /// Fraction of the remaining zoom gap closed per second of game time; also the per-second
        /// snap threshold in Update.
        /// </summary>
        protected float zoomSpeed = 1.0f;

        public void setViewportWidth(float value)
        {
            viewportWidth = value;
            screenCentre.X = viewportWidth / 2;
        }

        public float getViewportWidth()
        {
            return viewportWidth;
        }

        public void setViewportHeight(float value)
        {
            viewportHeight = value;
            screenCentre.Y = viewportHeight / 2;
        }

        public float getViewportHeight()
        {
            return viewportHeight;
        }

        public Vector2 getZoom()
        {
            return zoom;
        }

        public Vector2 getTargetZoom()
        {
            return targetZoom;
        }

        public Camera2D(GraphicsDevice graphics, Vector2 position)
        {
            this.viewportWidth = graphics.Viewport.Width;
            this.viewportHeight = graphics.Viewport.Height;
            this.screenCentre = new Vector2(viewportWidth / 2, viewportHeight / 2);
            this.position = position;
            this.rotation = 0.0f;
            this.zoom = Vector2.One;
            this.targetZoom = Vector2.One;
            this.origin = new Vector2();
        }

        /// <summary>
        /// Copies each field into fresh values, so the copy can be moved or zoomed without
        /// affecting the source.
        /// </summary>
        public Camera2D(Camera2D copy)
        {
            this.viewportHeight = copy.viewportHeight;
            this.viewportWidth = copy.viewportWidth;
            this.position = new Vector2(copy.position.X, copy.position.Y);
            this.rotation = copy.rotation;
            this.zoom = new Vector2(copy.zoom.X, copy.zoom.Y);
            this.targetZoom = new Vector2(copy.targetZoom.X, copy.targetZoom.Y);
            this.screenCentre = new Vector2(copy.screenCentre.X, copy.screenCentre.Y);
            this.origin = new Vector2(copy.origin.X, copy.origin.Y);
            this.visibleRectangle = new TRectangleF(copy.visibleRectangle.X, copy.visibleRectangle.Y,
                copy.visibleRectangle.Width, copy.visibleRectangle.Height);
        }

        public void Translate(Vector2 delta)
        {
            this.position = this.position + delta;
        }

        /// <summary>
        /// Changes only the current zoom, not targetZoom, so a later Update eases zoom back toward
        /// the target. The visible rectangle also stays stale until it is next recomputed.
        /// </summary>
        public void translateZoom(Vector2 delta)
        {
            this.zoom += delta;
        }

        public void setZoom(Vector2 target)
        {
            this.zoom.X = target.X;
            this.zoom.Y = target.Y;
            targetZoom.X = target.X;
            targetZoom.Y = target.Y;
            updateVisibleRectangle();
        }

        /// <summary>
        /// Only sets the goal; zoom moves toward it in Update.
        /// </summary>
        public void setTargetZoom(Vector2 target)
        {
            targetZoom.X = target.X;
            targetZoom.Y = target.Y;
        }

        /// <summary>
        /// Works in world units. Example: viewport 800x600, zoom 2 and position (1000, 500) give
        /// origin (200, 150) and a rectangle at (800, 350) sized 400x300, centred on the position.
        /// </summary>
        public void updateVisibleRectangle()
        {
            origin.X = screenCentre.X / zoom.X;
            origin.Y = screenCentre.Y / zoom.Y;

            visibleRectangle.X = -(origin.X - position.X);
            visibleRectangle.Y = -(origin.Y - position.Y);

            visibleRectangle.Width = viewportWidth / zoom.X;
            visibleRectangle.Height = viewportHeight / zoom.Y;
        }

        public TRectangleF getVisibleRectangle()
        {
            updateVisibleRectangle();
            return visibleRectangle;
        }

        public void setPosition(Vector2 position)
        {
            this.position.X = position.X;
            this.position.Y = position.Y;
            updateVisibleRectangle();
        }

        public Vector2 getPosition()
        {
            return position;
        }

        /// <summary>
        /// Maps world to screen: shift so the camera position is at zero, rotate, shift by origin,
        /// then scale. A world point equal to position lands at origin times zoom, which is
        /// screenCentre.
        /// </summary>
        public Matrix getTransformMatrix()
        {
            origin.X = screenCentre.X / zoom.X;
            origin.Y = screenCentre.Y / zoom.Y;

            Matrix temp = Matrix.Identity *
                Matrix.CreateTranslation(-position.X, -position.Y, 0.0f) *
                Matrix.CreateRotationZ(rotation) *
                Matrix.CreateTranslation(origin.X, origin.Y, 0.0f) *
                Matrix.CreateScale(new Vector3(zoom.X, zoom.Y, 1.0f));

            return temp;
        }

        public void Update(GameTime gameTime)
        {
            if (zoom != targetZoom)
            {
                float xDiff = targetZoom.X - zoom.X;
                float yDiff = targetZoom.Y - zoom.Y;

                // Each axis moves by diff * zoomSpeed * elapsed, closing a fixed fraction of the
                // gap, so the approach slows near the target. Once the gap is below zoomSpeed *
                // elapsed the axis snaps, zoom then equals targetZoom exactly and this block stops
                // running. With zoomSpeed 1 and 0.016 s frames, a gap of 0.5 shrinks by 0.008 per
                // frame and snaps when under 0.016.
                if (Math.Abs(xDiff) < zoomSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds)
                {
                    zoom.X = targetZoom.X;
                }
                else
                {
                    zoom.X += xDiff * zoomSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                }

                if (Math.Abs(yDiff) < zoomSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds)
                {
                    zoom.Y = targetZoom.Y;
                }
                else
                {
                    zoom.Y += yDiff * zoomSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                updateVisibleRectangle();
            }
        }
    }
}

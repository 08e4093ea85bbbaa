using System;
using UnityEngine;

/// <summary>
/// Screen-centered coordinates put the origin at the middle of the camera's pixel rect, which is
/// the space Control.position uses.
/// </summary>
public static class CameraExtensions
{
	/// <summary>
	/// Convert screen point in range [ (0,0) .. (width,height) ] to screen point in range [ (-width/2,-height/2) .. (+width/2,+height/2) ]
	/// </summary>
	/// <param name='camera'>
	/// A Camera.
	/// </param>
	/// <param name='position'>
	/// A screen point in range [ (0,0) .. (width,height) ].
	/// </param>
	/// <returns>
	/// Screen-centered point in range [ (-width/2,-height/2) .. (+width/2,+height/2) ].
	/// </returns>
	public static Vector2 ScreenToScreenCenteredPoint(this Camera camera, Vector2 position)
	{
		var p = position;
		// Example: on a 1920x1080 camera, (0,0) becomes (-960,-540) and (1920,1080) becomes
		// (960,540).
		p.x -= (float)camera.pixelWidth * 0.5f;
		p.y -= (float)camera.pixelHeight * 0.5f;
		return p;
	}
	
	/// <summary>
	/// Convert screen point in range [ (-width/2,-height/2) .. (+width/2,+height/2) ] to screen point in range [ (0,0) .. (width,height) ]
	/// </summary>
	/// <param name='camera'>
	/// A Camera.
	/// </param>
	/// <param name='position'>
	/// A screen point in range [ (-width/2,-height/2) .. (+width/2,+height/2) ].
	/// </param>
	/// <returns>
	/// Screen point in range [ (0,0) .. (width,height) ].
	/// </returns>
	public static Vector2 ScreenCenteredToScreenPoint(this Camera camera, Vector2 position)
	{
		var p = position;
		p.x += (float)camera.pixelWidth * 0.5f;
		p.y += (float)camera.pixelHeight * 0.5f;
		return p;
	}
	
	/// <summary>
	/// Convert screen point in range [ (0,0) .. (width,height) ] to screen point in range [ (-width/2,-height/2) .. (+width/2,+height/2) ]
	/// </summary>
	/// <param name='camera'>
	/// A Camera.
	/// </param>
	/// <param name='position'>
	/// A screen point in range [ (0,0) .. (width,height) ].
	/// </param>
	/// <returns>
	/// Screen-centered point in range [ (-width/2,-height/2) .. (+width/2,+height/2) ].
	/// </returns>
	public static Vector3 ScreenToScreenCenteredPoint(this Camera camera, Vector3 position)
	{
		// The Vector3 overloads shift only x and y, so z (depth from WorldToScreenPoint) passes
		// through unchanged for the later ScreenToWorldPoint call.
		var p = position;
		p.x -= (float)camera.pixelWidth * 0.5f;
		p.y -= (float)camera.pixelHeight * 0.5f;
		return p;
	}
	
	/// <summary>
	/// Convert screen point in range [ (-width/2,-height/2) .. (+width/2,+height/2) ] to screen point in range [ (0,0) .. (width,height) ]
	/// </summary>
	/// <param name='camera'>
	/// A Camera.
	/// </param>
	/// <param name='position'>
	/// A screen point in range [ (-width/2,-height/2) .. (+width/2,+height/2) ].
	/// </param>
	/// <returns>
	/// Screen point in range [ (0,0) .. (width,height) ].
	/// </returns>
	public static Vector3 ScreenCenteredToScreenPoint(this Camera camera, Vector3 position)
	{
		var p = position;
		p.x += (float)camera.pixelWidth * 0.5f;
		p.y += (float)camera.pixelHeight * 0.5f;
		return p;
	}
	
	/// <summary>
	/// Convert point in range [ (-1,-1) .. (+1,+1) ] to point in range [ (0,0) .. (width,height) ]
	/// </summary>
	/// <param name='camera'>
	/// A Camera.
	/// </param>
	/// <param name='p'>
	/// Point in range [ (-1,-1) .. (+1,+1) ].
	/// </param>
	public static Vector3 ScreenCenteredViewPortToScreenPoint(this Camera camera, Vector3 p)
	{
		// Maps -1..+1 to 0..width: x = -1 gives 0, x = 0 gives width/2, x = 1 gives width; z is
		// left as passed in.
		p.x = (p.x + 1) * 0.5f * camera.pixelWidth;
		p.y = (p.y + 1) * 0.5f * camera.pixelHeight;
		return p;
	}

	/// <summary>
	/// Convert world point into screen-centered point in range [ (-width/2,-height/2) .. (+width/2,+height/2) ]
	/// </summary>
	/// <param name='camera'>
	/// A Camera.
	/// </param>
	/// <param name='position'>
	/// A 3d position in world space.
	/// </param>
	/// <returns>
	/// Screen-centered point in range [ (-width/2,-height/2) .. (+width/2,+height/2) ].
	/// </returns>
	public static Vector3 WorldToScreenCenteredPoint(this Camera camera, Vector3 position)
	{
		// WorldToScreenPoint returns camera distance in z, which the centering step keeps.
		var p = camera.WorldToScreenPoint(position);
		p = ScreenToScreenCenteredPoint(camera, p);
		return p;
	}

	/// <summary>
	/// Convert screen-centered point in range [ (-width/2,-height/2) .. (+width/2,+height/2) ] into 3d point of world space.
	/// </summary>
	/// <param name='camera'>
	/// A Camera.
	/// </param>
	/// <param name='position'>
	/// A screen-centered point in range [ (-width/2,-height/2) .. (+width/2,+height/2) ].
	/// </param>
	/// <returns>
	/// A 3d position in world space.
	/// </returns>
	public static Vector3 ScreenCenteredToWorldPoint(this Camera camera, Vector3 position)
	{
		// Shifting back to bottom-left origin must come first, because ScreenToWorldPoint expects
		// pixel coordinates and uses z as distance from the camera.
		var p = ScreenCenteredToScreenPoint(camera, position);
		p = camera.ScreenToWorldPoint(p);
		return p;
	}
	
	
	/// <summary>
	/// Convert viewport point in range [ (0,0) .. (1,1) ] into screen-centered point in range [ (-width/2,-height/2) .. (+width/2,+height/2) ]
	/// </summary>
	/// <param name='camera'>
	/// A Camera.
	/// </param>
	/// <param name='position'>
	/// A position in range [ (0,0) .. (1,1) ].
	/// </param>
	/// <returns>
	/// Screen-centered point in range [ (-width/2,-height/2) .. (+width/2,+height/2) ].
	/// </returns>
	public static Vector3 ViewportToScreenCenteredPoint(this Camera camera, Vector3 position)
	{
		// Viewport 0..1 is scaled to pixels by Unity first, so (0.5,0.5) ends up as (0,0) once
		// centered.
		var p = camera.ViewportToScreenPoint(position);
		p = ScreenToScreenCenteredPoint(camera, p);
		return p;
	}

	/// <summary>
	/// Convert screen-centered point in range [ (-width/2,-height/2) .. (+width/2,+height/2) ] into position of viewport in range [ (0,0) .. (1,1) ].
	/// </summary>
	/// <param name='camera'>
	/// A Camera.
	/// </param>
	/// <param name='position'>
	/// A screen-centered point in range [ (-width/2,-height/2) .. (+width/2,+height/2) ].
	/// </param>
	/// <returns>
	/// A position of viewport in range [ (0,0) .. (1,1) ].
	/// </returns>
	public static Vector3 ScreenCenteredToViewportPoint(this Camera camera, Vector3 position)
	{
		// Inverse of ViewportToScreenCenteredPoint: a centered (0,0) comes back as viewport
		// (0.5,0.5).
		var p = ScreenCenteredToScreenPoint(camera, position);
		p = camera.ScreenToViewportPoint(p);
		return p;
	}
}

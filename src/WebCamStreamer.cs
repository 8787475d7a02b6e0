using System.Collections.Generic;
using UnityEngine;

public class WebCamStreamer
{
	List<RemoteWebCamDevice> devices = new List<RemoteWebCamDevice>();

	/// <summary>
	/// Constructor reveals all the available web camera devices
	/// </summary>
	public WebCamStreamer()
	{
		// Devices are listed once here, so cameras connected later are not known.
		foreach (WebCamDevice device in WebCamTexture.devices)
		{
			devices.Add(new RemoteWebCamDevice(device));
		}		
	}

	/// <summary>
	/// Return all the available devices on this PC
	/// </summary>
	public RemoteWebCamDevice[] Devices
	{
		get
		{
			// Returns a copy; changing the array does not change the list.
			return devices.ToArray();
		}
	}

	/// <summary>
	/// Returns the first device with an exact name match, or null.
	/// </summary>
	private RemoteWebCamDevice GetDevice(string deviceName)
	{
		foreach (RemoteWebCamDevice device in devices)
		{
			if (device.name == deviceName)
			{
				return device;
			}
		}

		return null;
	}

	/// <summary>
	/// Start streaming a device at a given width, height and fps. A device can be streamed several times as long as the width/height/fps combo is unique.
	/// </summary>
	public bool StartStream(string deviceName, int width, int height, int fps)
	{
		RemoteWebCamDevice device = GetDevice(deviceName);

		// An unknown name is reported as false. StopStream ignores it silently.
		if (device == null)
		{
			return false;
		}

		device.StartStream(width, height, fps);
		return true;
	}

	/// <summary>
	/// Stop streaming a device.
	/// </summary>
	public void StopStream(string deviceName)
	{
		RemoteWebCamDevice device = GetDevice(deviceName);

		if (device == null)
		{
			return;
		}
		
		device.StopStream();
	}

	/// <summary>
	/// Invoke this when the remote server disconnects and the webcam should stop.
	/// </summary>
	public void OnDisconnect()
	{
		// Stops every known device, whether or not it is streaming.
		foreach (RemoteWebCamDevice device in this.devices)
		{
			device.StopStream();
		}
	}
}

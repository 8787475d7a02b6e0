using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One web camera that WebCamStreamer can stream. Each width, height and fps combination gets its
/// own WebCamTexture, so a device can stream several combinations at once.
/// </summary>
public class RemoteWebCamDevice
{
    public string name;

    Dictionary<string, WebCamTexture> streams = new Dictionary<string, WebCamTexture>();

    public RemoteWebCamDevice(WebCamDevice device)
    {
        name = device.name;
    }

    /// <summary>
    /// A combination that is already streaming is left as it is.
    /// </summary>
    public void StartStream(int width, int height, int fps)
    {
        string combination = width + "x" + height + "@" + fps;

        if (!streams.ContainsKey(combination))
        {
            WebCamTexture texture = new WebCamTexture(name, width, height, fps);
            texture.Play();
            streams.Add(combination, texture);
        }
    }

    /// <summary>
    /// Stops every stream of this device.
    /// </summary>
    public void StopStream()
    {
        foreach (WebCamTexture texture in streams.Values)
        {
            if (texture.isPlaying)
            {
                texture.Stop();
            }
        }

        streams.Clear();
    }
}

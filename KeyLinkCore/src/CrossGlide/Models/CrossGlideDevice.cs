/*
 * Describes one linked machine by ID, IP and name, plus active and online flags. Two devices count
 * as the same when both ID and IP match, and IsValid needs both flags true.
 */
using System;
using Newtonsoft.Json;
using static KeyLinkCore.CrossGlide.Models.Constant;

namespace KeyLinkCore.CrossGlide.Models;

public class CrossGlideDevice {
	public string ID { get; set; } = string.Empty;
	
	public string IP { get; set; } = string.Empty;
	
	public string Name { get; set; } = string.Empty;
	
	public bool IsActive { get; set; } = true;
	
	public bool IsOnline { get; set; } = true;
	
	[JsonIgnore]
	public string Display => $"[{IP}] {Name}";

	[JsonIgnore]
	public bool IsNetConnected => !string.IsNullOrEmpty(IP);
	
	[JsonIgnore]
	public bool IsValid => IsActive && IsOnline;
	
	/// <summary>
	/// Not serialized, so a deserialized device gets the current time here instead of the sender's
	/// value.
	/// </summary>
	[JsonIgnore]
	public DateTime LastUpdateTime { get; set; } = DateTime.Now;

	public CrossGlideDevice() {

	}

	public CrossGlideDevice(CrossGlideDevice device) {
		ID = device.ID;
		IP = device.IP;
		Name = device.Name;
		IsActive = device.IsActive;
		IsOnline = device.IsOnline;
		LastUpdateTime = device.LastUpdateTime;
	}
	
	/// <summary>
	/// Name and the state flags play no part, so a renamed or offline device still matches.
	/// </summary>
	public bool Check(string id, string ip) => ID == id && IP == ip;
	
	public bool Equals(CrossGlideDevice device) => device != null && Check(device.ID, device.IP);
}

/// <summary>Raised by a SwitchButton when it is switched on or off.</summary>
public delegate void SwitchButtonStatusUpdate(bool isOn);

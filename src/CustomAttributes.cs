/// <summary>
/// Two attribute types that only store flags: AssemblyScopeAttribute goes once on an assembly, with
/// an Enabled value fixed at construction and a settable Strict flag; ConfigurableMarkerAttribute
/// may be repeated on most kinds of code element and carries settable default, required, hidden and
/// description values.
/// </summary>
[System.Runtime.InteropServices.ComVisible(true) ]
[System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple= false, Inherited= false)]
internal sealed class AssemblyScopeAttribute : System.Attribute
{
	private bool _enabled;
	private bool _strict;

	public AssemblyScopeAttribute(bool enabled) 
	{
		_enabled = enabled;
		// Strict starts true; it can be changed only through the named property argument.
		_strict = true;
	}

	public bool Enabled 
	{
		get
		{
			return _enabled;
		}
	}

	public bool Strict 
	{
		get
		{
			return _strict;
		}
		set
		{
			_strict = value;
		}
	}
}

[System.Runtime.InteropServices.ComVisible(true) ]
[System.AttributeUsage(System.AttributeTargets.Assembly | System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum | System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Event | System.AttributeTargets.Interface | System.AttributeTargets.Parameter | System.AttributeTargets.Delegate, AllowMultiple= true, Inherited= false)]
internal sealed class ConfigurableMarkerAttribute : System.Attribute
{
	private bool _isDefault;
	private bool _isRequired;
	private string _description;
	private bool _isHidden;

	/// <summary>
	/// Every flag defaults to true and the description to an empty string until named arguments set
	/// them.
	/// </summary>
	public ConfigurableMarkerAttribute() 
	{
		_isDefault = true;
		_isRequired = true;
		_description = @"";
		_isHidden = true;
	}

	public bool IsDefault 
	{
		get
		{
			return _isDefault;
		}
		set
		{
			_isDefault = value;
		}
	}

	public bool IsRequired 
	{
		get
		{
			return _isRequired;
		}
		set
		{
			_isRequired = value;
		}
	}

	public string Description 
	{
		get
		{
			return _description;
		}
		set
		{
			_description = value;
		}
	}

	public bool IsHidden 
	{
		get
		{
			return _isHidden;
		}
		set
		{
			_isHidden = value;
		}
	}
}

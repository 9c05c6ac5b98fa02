/*
 * Binds a grid cell to a named property of the host's items and chooses a value proxy per column.
 * The property descriptor is looked up lazily and cached until the name changes. Column proxies
 * come from the first matching rule, are built once per rule and are cached, with the fallback
 * proxy used when no rule matches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

public sealed class CellPropertyBinding : HostedValueModel {
	private string propertyName;
	private PropertyDescriptor propertyDescriptor;
	private IValueProxy propertyConverter;
	private IValueProxy defaultProxy;

	private List<SelectableConverter> _valueRouterCollection = new List<SelectableConverter>();
	private Dictionary<SelectableConverter, IValueProxy> _converterToProxyMap = new Dictionary<SelectableConverter, IValueProxy>();

	public CellPropertyBinding( IGridHost host )
		: base( host ) {
		// The parameterless setup leaves the property name null.
		this.propertyConverter = new FullyProxyConverter( string.Empty );
		this.defaultProxy = new ValueAsIsProxy();
	}

	public CellPropertyBinding( IGridHost host, IValueProxy rowProxy, IValueProxy defalutProxy, string propertyName )
		: base( host ) {
		this.propertyName = propertyName;
		this.propertyConverter = rowProxy;
		this.defaultProxy = defalutProxy;
	}

	/// <summary>
	/// Factory method for creating cell model bound to the specified host
	/// </summary>
	/// <param name="host">Host the created model belongs to</param>
	/// <returns>Initialized instance of class</returns>
	public static CellPropertyBinding CreateDefault( IGridHost host ) {
		return new CellPropertyBinding( host,
			new ConverterToString(),
			new PassThroughProxy(),
			null
		);
	}

	public IGridHost GetCell() {
		return (IGridHost)this.GetHost();
	}

	public string GetPropertyName() {
		return this.propertyName;
	}

	public void SetPropertyName( string value ) {
		this.propertyName = value;
		this.propertyDescriptor = null;
	}

	public void ResetPropertyDescriptor() {
		this.propertyDescriptor = null;
	}

	/// <summary>
	/// The lookup ignores case under the invariant culture. A failed lookup stays null and is
	/// retried on the next call.
	/// </summary>
	public PropertyDescriptor GetPropertyDescriptor() {
		if (( null == this.propertyDescriptor ) && ( null != this.GetCell().GetProperties() )) {
			this.propertyDescriptor = this.GetCell().GetProperties().Find( this.GetPropertyName(), StringComparison.InvariantCultureIgnoreCase );
		}
		return this.propertyDescriptor;
	}

	/// <summary>Gets the row proxy</summary>
	/// <returns>Modifier for converting objects hosted in the whole row</returns>
	public IValueProxy GetPrimaryModel() {
		return this.propertyConverter;
	}

	public void SetPrimaryModel( IValueProxy value ) {
		this.propertyConverter = value;
	}

	public IValueProxy GetFallbackModel() {
		return this.defaultProxy;
	}

	public void SetFallbackModel( IValueProxy value ) {
		this.defaultProxy = value;
	}

	/// <summary>
	/// The live list is returned, so callers add rules directly. Order matters because the first
	/// match wins.
	/// </summary>
	public List<SelectableConverter> GetRules() {
		return this._valueRouterCollection;
	}

	/// <summary>
	/// The host data source value at the index is passed to each rule's match test.
	/// </summary>
	public IValueProxy GetModelForColumn( int index ) {
		object source = this.GetCell().GetDataSource().GetValue( index );

		foreach (SelectableConverter versatileConverter in this.GetRules()) {
			if (versatileConverter.Match( this, index, source )) {
				IValueProxy editorProxy;

				// The rule's proxy is built from the fallback current at first use and reused
				// afterwards, even if the fallback later changes.
				if (!this._converterToProxyMap.TryGetValue( versatileConverter, out editorProxy )) {
					editorProxy = versatileConverter.LoadConverter( this.GetFallbackModel() );
					this._converterToProxyMap.Add( versatileConverter, editorProxy );
				}

				return editorProxy;
			}
		}

		return this.GetFallbackModel();
	}
}

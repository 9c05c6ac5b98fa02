/*
 * Converts values between a cell's editor text and its typed value through a TypeConverter. The
 * converter follows the value type by default and can also be set explicitly. Setting it refreshes
 * the standard-value list and raises Changed.
 */
using System;
using System.ComponentModel;

/// <summary>
/// Value model that converts the cell values through a <see cref="TypeConverter"/>
/// </summary>
public class TypeConverterValueModel : TypedEditorValueModel {
	private TypeConverter converter;

	public TypeConverterValueModel() {
		this.converter = null;
	}

	public TypeConverterValueModel( Type valueType )
		: base( valueType ) {
	}

	public TypeConverterValueModel( Type valueType, TypeConverter converter )
		: base( valueType ) {
		this.SetTypeConverter( converter );
	}

	/// <summary>
	/// For string-typed values only the enable flag matters. With a converter, the converter must
	/// handle strings in both directions.
	/// </summary>
	public override bool SupportsStringConversion() {
		if (typeof( string ).IsAssignableFrom( this.GetValueType() )) {
			return this.IsStringConversionEnabled();
		}

		if (null != this.converter) {
			return this.IsStringConversionEnabled()
				&& this.converter.CanConvertFrom( typeof( string ) )
				&& this.converter.CanConvertTo( typeof( string ) );
		}

		return this.IsStringConversionEnabled();
	}

	/// <summary>
	/// Null passes through unchanged. Text matching the null text becomes null. Other text is
	/// parsed by the converter only when it is not already the target type.
	/// </summary>
	protected override void OnConvertingToValue( ConversionEventArgs e ) {
		base.OnConvertingToValue( e );

		ConversionMode mode = e.GetConversionMode();
		if (mode == ConversionMode.Disallowed) {
			throw new ApplicationException( ResourcesText.ConversionDisallowed );
		}
		if (mode == ConversionMode.Skip) {
			return;
		}

		object source = e.GetValue();
		if (null == source) {
			return;
		}

		string text = source as string;
		if (null != text) {
			if (this.IsNullText( text )) {
				e.SetValue( null );
			} else if (!e.GetTargetType().IsAssignableFrom( source.GetType() )) {
				if (!this.SupportsStringConversion() || ( null == this.converter )) {
					throw new ApplicationException( ResourcesText.ConversionNotSupported );
				}
				e.SetValue( this.converter.ConvertFromString( EmptyTypeDescriptorContext.Instance, this.GetCulture(), text ) );
			}
			return;
		}

		// Non-string values already of the target type, or with no converter, are left as they
		// are.
		if (e.GetTargetType().IsAssignableFrom( source.GetType() ) || ( null == this.converter )) {
			return;
		}

		// A StringConverter cannot convert arbitrary objects, so the value is changed to string
		// through ConvertHelper instead.
		if (this.converter is StringConverter) {
			e.SetValue( ConvertHelper.ChangeType<string>( source ) );
		} else {
			e.SetValue( this.converter.ConvertFrom( EmptyTypeDescriptorContext.Instance, this.GetCulture(), source ) );
		}
	}

	protected override void OnConvertingFromValue( ConversionEventArgs e ) {
		base.OnConvertingFromValue( e );

		ConversionMode mode = e.GetConversionMode();
		if (mode == ConversionMode.Disallowed) {
			throw new ApplicationException( ResourcesText.ConversionDisallowed );
		}
		if (mode == ConversionMode.Skip) {
			return;
		}

		object source = e.GetValue();
		if (( null == source ) || e.GetTargetType().IsAssignableFrom( source.GetType() )) {
			return;
		}

		// Producing text requires string conversion support. For other targets without a
		// converter, the value is left unconverted.
		if (( e.GetTargetType() == typeof( string ) ) && !this.SupportsStringConversion()) {
			throw new ApplicationException( ResourcesText.ConversionNotSupported );
		}

		if (null != this.converter) {
			e.SetValue( this.converter.ConvertTo( EmptyTypeDescriptorContext.Instance, this.GetCulture(), source, e.GetTargetType() ) );
		}
	}

	public TypeConverter GetTypeConverter() {
		return this.converter;
	}

	public void SetTypeConverter( TypeConverter value ) {
		// Assigning the same converter does nothing, which avoids a needless refresh and Changed
		// event.
		if (this.converter != value) {
			this.converter = value;
			this.UpdateStandardValues();
			this.OnChanged( EventArgs.Empty );
		}
	}

	/// <summary>
	/// The standard values are cleared first. Exclusivity is taken from the converter only when it
	/// offers a non-empty list.
	/// </summary>
	private void UpdateStandardValues() {
		this.SetStandardValues( null );
		this.SetStandardValuesExclusive( false );

		if (null != this.converter) {
			this.SetStandardValues( this.converter.GetStandardValues() );
			if (( null != this.GetStandardValues() ) && ( this.GetStandardValues().Count > 0 )) {
				this.SetStandardValuesExclusive( this.converter.GetStandardValuesExclusive() );
				return;
			}

			this.SetStandardValuesExclusive( false );
		}
	}

	/// <summary>
	/// A new value type picks the framework's default converter for it, for example Int32Converter
	/// for int. No type clears the converter.
	/// </summary>
	protected override void OnValueTypeChanged() {
		base.OnValueTypeChanged();

		Type valueType = this.GetValueType();
		if (null != valueType) {
			this.SetTypeConverter( TypeDescriptor.GetConverter( valueType ) );
			return;
		}

		this.SetTypeConverter( null );
	}
}

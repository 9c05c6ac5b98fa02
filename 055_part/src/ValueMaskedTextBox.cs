/*
 * A masked text box that can route its text through an editor value model. The model parses the
 * text into a value and formats values back into text. Validation rejects unparsable text and
 * rewrites valid text in the model's format.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

public sealed class ValueMaskedTextBox : MaskedTextBox {
	/// <summary>Flags the <see cref="MaskedTextBox.Text"/> shall be processed through the value model</summary>
	private bool useConverter;
	private EditorValueModel converter;

	public ValueMaskedTextBox() {
	}

	/// <summary>
	/// Cancelling validation keeps focus in the box until the text parses.
	/// </summary>
	protected override void OnValidating( CancelEventArgs e ) {
		base.OnValidating( e );

		object value;
		if (false == this.TryParseText( out value )) {
			e.Cancel = true;
			return;
		}

		// Reformatting only runs when the model flag is on, while parsing above uses the model
		// whenever one is set.
		if (( this.GetUseValueModel() ) && ( null != this.GetValueModel() )) {
			if (this.GetValueModel().SupportsStringConversion()) {
				this.Text = this.GetValueModel().ValueToString( value );
			} else {
				this.Text = this.GetValueModel().ValueToDisplayString( value );
			}
		}
	}

	/// <summary>
	/// Gets a value indicating whether the <see cref="MaskedTextBox.Text"/> shall be processed through the value model
	/// </summary>
	public bool GetUseValueModel() {
		return this.useConverter;
	}

	public void SetUseValueModel( bool value ) {
		this.useConverter = value;
	}

	/// <summary>
	/// Gets the value model.
	/// </summary>
	public EditorValueModel GetValueModel() {
		return this.converter;
	}

	/// <summary>
	/// The Changed subscription moves from the old model to the new one, so only the current model
	/// triggers display refreshes.
	/// </summary>
	public void SetValueModel( EditorValueModel value ) {
		if (this.converter != value) {
			if (this.converter != null) {
				this.converter.Changed -= this._Converter_DataSourceChanged;
			}

			this.converter = value;
			if (this.converter != null) {
				this.converter.Changed += this._Converter_DataSourceChanged;
			}

			this.RefreshDisplay();
		}
	}

	/// <summary>Fires when the value model reports a change</summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void _Converter_DataSourceChanged( object sender, EventArgs e ) {
		this.RefreshDisplay();
	}

	protected void RefreshDisplay() {
	}

	/// <summary>
	/// With no model, any text succeeds and the raw string is the value.
	/// </summary>
	public bool TryParseText( out object value ) {
		if (null != this.GetValueModel()) {
			if (this.GetValueModel().TryParseString( this.Text, out value )) {
				return true;
			}

			return false;
		}

		value = this.Text;
		return true;
	}

	public object GetValue() {
		object value;
		if (this.TryParseText( out value )) {
			return value;
		}

		throw new ArgumentOutOfRangeException( ResourcesText.TextBoxMaskInvalids );

	}

	/// <summary>
	/// Prefers the model's round-trippable string form and uses the display form otherwise. Without
	/// a model, null gives empty text.
	/// </summary>
	public void SetValue( object value ) {
		if (null != this.GetValueModel()) {
			if (this.GetValueModel().SupportsStringConversion()) {
				this.Text = this.GetValueModel().ValueToString( value );
			} else {
				this.Text = this.GetValueModel().ValueToDisplayString( value );
			}
			return;
		} 
		
		if (null == value) {
			this.Text = string.Empty;
			return;
		}

		this.Text = value.ToString();
	}
}

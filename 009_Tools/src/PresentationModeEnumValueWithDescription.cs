/*
 * Wraps a PresentationType value so that lists and bindings can show the text of its Description
 * attribute, falling back to the enum member's name.
 */
namespace Tools
{    
    public class PresentationModeEnumValueWithDescription
    {
        public PresentationModeEnumValueWithDescription(PresentationType value)
        {
            this.m_value = value;
        }
        
        public string Description
        {
            get
            {
                return this.GetEnumDescription();
            }
        }
        
        public PresentationType Value
        { 
            get 
            { 
                return this.m_value; 
            } 
        }
        
        //works only if the EnumDescription-Attributes are non-default ("AP_TYPE1" instead of "AP_TYP_1")
        private string GetEnumDescription()
        {                                                
            // Finds the enum field with the value's name by reflection. For a value that has no
            // named member, GetField returns null and this line throws.
            System.ComponentModel.DescriptionAttribute[] eDescptiptions = (System.ComponentModel.DescriptionAttribute[])this.m_value.GetType().GetField(this.m_value.ToString()).
                    GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute),false);
            if ((eDescptiptions != null) && (eDescptiptions.Length > 0)) 
            {
                 return eDescptiptions[0].Description;     
            }
               
            // Used when the member has no Description attribute.
            return m_value.ToString();
        }

        private PresentationType m_value;
    }
}

using System;
namespace RalreRio.Win32.Const
{
    /// <summary>
    /// Raster operation codes 
    /// The ternary raster-operation codes are limited to the BitBlt function.
    /// </summary>
    internal class TernaryRasterOperations
    {
        //	
        // Raster operations
        //
        internal const Int32 SRCCOPY		= 0x00CC0020; // dest = source                    
        /// <summary>
        /// These values go unchanged as the raster-operation argument of BitBlt, so they must match
        /// the Win32 codes exactly.
        /// </summary>
        internal const Int32 SRCPAINT		= 0x00EE0086; // dest = source OR dest            
        internal const Int32 SRCAND		    = 0x008800C6; // dest = source AND dest           
        internal const Int32 SRCINVERT		= 0x00660046; // dest = source XOR dest           
        internal const Int32 SRCERASE		= 0x00440328; // dest = source AND (NOT dest )    
        internal const Int32 NOTSRCCOPY	    = 0x00330008; // dest = (NOT source)              
        internal const Int32 NOTSRCERASE	= 0x001100A6; // dest = (NOT src) AND (NOT dest)  
        /// <summary>
        /// Pattern means the brush currently selected into the destination device context.
        /// </summary>
        internal const Int32 MERGECOPY		= 0x00C000CA; // dest = (source AND pattern)      
        internal const Int32 MERGEPAINT	    = 0x00BB0226; // dest = (NOT source) OR dest      
        internal const Int32 PATCOPY		= 0x00F00021; // dest = pattern                   
        /// <summary>
        /// DPSnoo in reverse Polish means dest OR (pattern OR (NOT source)).
        /// </summary>
        internal const Int32 PATPAINT		= 0x00FB0A09; // dest = DPSnoo
        internal const Int32 PATINVERT		= 0x005A0049; // dest = pattern XOR dest          
        internal const Int32 DSTINVERT		= 0x00550009; // dest = (NOT dest)                
        /// <summary>
        /// BLACKNESS and WHITENESS ignore source and pattern and fill with palette index 0 and 1
        /// respectively.
        /// </summary>
        internal const Int32 BLACKNESS		= 0x00000042; // dest = BLACK                     
        internal const Int32 WHITENESS		= 0x00FF0062; // dest = WHITE                     

        /// <summary>
        /// Use this only as a holder for constants, nobody needs an instance
        /// </summary>
        private TernaryRasterOperations() {}
    }
}

namespace elmeTia.Utilities
{
    public static class Cl_ComObjectManager
    {
        /// <summary>
        /// Zwolnienie obiektu COM ze wskazaniem na wartość, która zostanie ustawiona na null.
        /// </summary>
        /// <param name="vrpObject"></param>
        public static void ReleaseObject(object vrpObject)
        {
            if (vrpObject != null)
            {
                // Decrements the reference count of the COM wrapper; once it reaches zero the
                // object can no longer be used from .NET.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(vrpObject);
                
                vrpObject = null;
            }
        }
    }
}

namespace TelreTra.CustomObjects
{
    public static class BooleanMapper<T>
    {
        /// <summary>
        /// The first value when the trigger is set, else the second.
        /// </summary>
        public static T GetResultByTrigger(bool aTrigger, T aWhenTrue, T aWhenFalse)
        {
            return aTrigger ? aWhenTrue : aWhenFalse;
        }
    }
}

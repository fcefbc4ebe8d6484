/*
 * Exception for a setting that cannot be found, with the usual set of constructors: no arguments,
 * a message, a message with an inner exception, and the protected serialization constructor used
 * when the exception is rebuilt from serialized data.
 */
using System;

namespace Zalvazo.Branding.Mainstream.Services.Settings
{
    public class SettingNotFoundException : Exception
    {
        public SettingNotFoundException()
        {
        }

        public SettingNotFoundException(string message) :
            base(message)
        {
        }

        public SettingNotFoundException(string message, Exception innerException) :
            base(message, innerException)
        {
        }

        protected SettingNotFoundException(System.Runtime.Serialization.SerializationInfo info,
                                           System.Runtime.Serialization.StreamingContext context) :
            base(info, context)
        {
        }
    }
}

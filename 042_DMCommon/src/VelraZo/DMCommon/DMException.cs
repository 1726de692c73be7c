using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Sage.Diagnostics;

namespace VelraZo.DMCommon
{
   /// <summary>
   /// Exception that is used to represent an error for Document Management.
   /// </summary>
   [Serializable()]
   [ComVisible(false)]
   public class DMBaseException : LoggingBaseException
   {
      /// <summary>
      /// Every DMBaseException and every static log call made through this class uses this source
      /// name.
      /// </summary>
      private const string SOURCE = "DocumentManagement";

      /// <summary>
      /// Deserialization constructor; it lets the exception cross the remoting and app domain
      /// boundaries that [Serializable] allows for.
      /// </summary>
      protected DMBaseException(SerializationInfo si, StreamingContext sc) : base(si, sc)
      {

      }

      /// <summary>
      /// Default constructor that sets the default base exception properties.
      /// </summary>
      public DMBaseException()
      {
      }

      /// <summary>
      /// Constructor that sets the error message.
      /// </summary>
      /// <param name="errorMsg"></param>
      public DMBaseException(string errorMsg)
         : base(SOURCE, errorMsg)
      {
      }

      /// <summary>
      /// Constructor that allows certain error information to occur and sets the 
      /// inner exception.
      /// </summary>
      /// <param name="errorMsg"></param>
      /// <param name="inner"></param>
      public DMBaseException(string errorMsg, Exception inner)
         : base(SOURCE, errorMsg, inner)
      {
      }



      /// <summary>
      /// Calls the base class's static LogError with the Document Management source, so callers do
      /// not have to supply one.
      /// </summary>
      public static void LogError(string errorMsg)
      {
         LogError(SOURCE, errorMsg);
      }

      /// <summary>
      /// Calls the base class's static LogWarning with the same Document Management source.
      /// </summary>
      public static void LogWarning(string warningMsg)
      {
         LogWarning(SOURCE, warningMsg);
      }
   }

   /// <summary>
   /// Exception that is used to represent an error for Document Management.
   /// </summary>
   [Serializable()]
   [ComVisible(false)]
   public class DMConcurrencyException : DMBaseException
   {
      /// <summary>
      /// Default constructor that sets the default base exception properties.
      /// </summary>
      public DMConcurrencyException()
      {
      }

      /// <summary>
      /// Constructor that allows certain error information to occur and sets the 
      /// inner exception.
      /// </summary>
      /// <param name="errorMsg"></param>
      /// <param name="inner"></param>
      public DMConcurrencyException(string errorMsg, Exception inner)
         : base(errorMsg, inner)
      {
      }

      /// <summary>
      /// Each derived exception type needs its own protected deserialization constructor, or it
      /// cannot be deserialized.
      /// </summary>
      protected DMConcurrencyException(SerializationInfo si, StreamingContext sc)
         : base(si, sc)
      {

      }

      /// <summary>
      /// Constructor that sets the error message.
      /// </summary>
      /// <param name="errorMsg"></param>
      public DMConcurrencyException(string errorMsg)
         : base(errorMsg)
      {
      }
   }

   /// <summary>
   /// Exception that is used to represent an error for Document Management.
   /// </summary>
   [Serializable()]
   [ComVisible(false)]
   public class DMDocuVaultException : DMBaseException
   {
      /// <summary>
      /// Default constructor that sets the default base exception properties.
      /// </summary>
      public DMDocuVaultException()
      {
      }

      /// <summary>
      /// Constructor that allows certain error information to occur and sets the 
      /// inner exception.
      /// </summary>
      /// <param name="errorMsg"></param>
      /// <param name="inner"></param>
      public DMDocuVaultException(string errorMsg, Exception inner)
         : base(errorMsg, inner)
      {
      }

      /// <summary>
      /// Deserialization constructor for the DocuVault exception type.
      /// </summary>
      protected DMDocuVaultException(SerializationInfo si, StreamingContext sc)
         : base(si, sc)
      {

      }

      /// <summary>
      /// Constructor that sets the error message.
      /// </summary>
      /// <param name="errorMsg"></param>
      public DMDocuVaultException(string errorMsg)
         : base(errorMsg)
      {
      }
   }

   /// <summary>
   /// Exception that is used to represent an error for Document Management.
   /// </summary>
   [Serializable()]
   [ComVisible(false)]
   public class WaitProgressException : DMBaseException
   {
      /// <summary>
      /// Default constructor that sets the default base exception properties.
      /// </summary>
      public WaitProgressException()
      {
      }

      /// <summary>
      /// Constructor that sets the error message.
      /// </summary>
      /// <param name="errorMsg"></param>
      public WaitProgressException(string errorMsg)
         : base(errorMsg)
      {
      }

      /// <summary>
      /// Constructor that allows certain error information to occur and sets the 
      /// inner exception.
      /// </summary>
      /// <param name="errorMsg"></param>
      /// <param name="inner"></param>
      public WaitProgressException(string errorMsg, Exception inner)
         : base(errorMsg, inner)
      {
      }

      /// <summary>
      /// Deserialization constructor for the wait progress exception type.
      /// </summary>
      protected WaitProgressException(SerializationInfo si, StreamingContext sc)
         : base(si, sc)
      {

      }

      /// <summary>
      /// Constructor that takes the message from the inner exception and sets the 
      /// inner exception.
      /// </summary>
      /// <param name="inner"></param>
      public WaitProgressException(Exception inner)
         : base(inner.Message, inner)
      {
      }
   }

   /// <summary>
   /// Exception that is used to represent an error for Document Management.
   /// </summary>
   [Serializable()]
   [ComVisible(false)]
   public class MessageTargetException : DMBaseException
   {
      /// <summary>
      /// Default constructor that sets the default base exception properties.
      /// </summary>
      public MessageTargetException()
      {
      }

      /// <summary>
      /// Constructor that allows certain error information to occur and sets the 
      /// inner exception.
      /// </summary>
      /// <param name="errorMsg"></param>
      /// <param name="inner"></param>
      public MessageTargetException(string errorMsg, Exception inner)
         : base(errorMsg, inner)
      {
      }

      /// <summary>
      /// Serialization support via Object Graph data serialization and deserialization.
      /// </summary>
      protected MessageTargetException(SerializationInfo si, StreamingContext sc)
         : base(si, sc)
      {

      }

      /// <summary>
      /// Constructor that sets the error message.
      /// </summary>
      /// <param name="errorMsg"></param>
      public MessageTargetException(string errorMsg)
         : base(errorMsg)
      {
      }
   }

   /// <summary>
   /// Exception that is used to represent an error for Document Management.
   /// </summary>
   [Serializable()]
   [ComVisible(false)]
   public class DMUpgradeDataException : DMBaseException
   {
      /// <summary>
      /// Default constructor that sets the default base exception properties.
      /// </summary>
      public DMUpgradeDataException()
      {
      }

      /// <summary>
      /// Constructor that sets the error message.
      /// </summary>
      /// <param name="errorMsg"></param>
      public DMUpgradeDataException(string errorMsg)
         : base(errorMsg)
      {
      }

      /// <summary>
      /// Serialization support via Object Graph data serialization and deserialization.
      /// </summary>
      protected DMUpgradeDataException(SerializationInfo si, StreamingContext sc)
         : base(si, sc)
      {

      }

      /// <summary>
      /// Constructor that allows certain error information to occur and sets the 
      /// inner exception.
      /// </summary>
      /// <param name="errorMsg"></param>
      /// <param name="inner"></param>
      public DMUpgradeDataException(string errorMsg, Exception inner)
         : base(errorMsg, inner)
      {
      }
   }
}

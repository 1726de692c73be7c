/*
 * Provides fixed placeholder replies to messages. TbdTarget writes the descriptor, the argument
 * and the reply XML to trace output, and leaves building the reply to HandleMessage in a subclass.
 * Each subclass ignores its input and returns a SuccessResponse holding fixed return parameters:
 * an empty string, false, 10, or a three-entry list with a default.
 */
#region Using directives

using System.Diagnostics;

using Sage.Messaging;
using VelraZo.DMServiceManager;

#endregion

namespace VelraZo.DMServiceExtensions
{
   public abstract class TbdTarget : IMessageTargetWithReturn
   {
      protected abstract MessageResponse HandleMessage( string xmlTypeDescriptor, object argument );

      /// <summary>
      /// The trace lines before and after HandleMessage record each call's complete exchange, and
      /// the reply's XML string is what the caller receives.
      /// </summary>
      public string ReceiveMessage( string xmlTypeDescriptor, object argument)
      {
         Trace.WriteLine( "*TBD* TO BE DETERMINED TARGET CALLED... " );
         Trace.WriteLine( "*TBD*    xmlTypeDescriptor is " + xmlTypeDescriptor );

         if (argument == null)
             Trace.WriteLine( "*TBD*    argument is null" );
         else
             Trace.WriteLine( "*TBD*    argument is " + argument.ToString() );


         MessageResponse response = HandleMessage( xmlTypeDescriptor, argument );

         Trace.WriteLine( "*TBD*    response is " + response.Xml );
         return response.Xml;
      }
   }

   /// <summary>
   /// Returns a string value 'TBD'
   /// </summary>
   public class TbdStringTarget : TbdTarget
   {
      protected override MessageResponse HandleMessage( string xmlTypeDescriptor, object argument )
      {
         SuccessResponse response = new SuccessResponse( "TbdStringTarget" );
         // The "TBD" parameter carries an empty string value typed as xsd:string.
         response.ReturnParams.Add( new ReturnParam( "TBD", string.Empty, "xsd:string") );

         return response;
      }
   }

   /// <summary>
   /// Returns a boolean value 'false"
   /// </summary>
   public class TbdBooleanTarget : TbdTarget
   {
      protected override MessageResponse HandleMessage( string xmlTypeDescriptor, object argument )
      {
         SuccessResponse response = new SuccessResponse( "TbdBooleanTarget" ); 
         // The value is the literal text "false", typed as xsd:boolean.
         response.ReturnParams.Add( new ReturnParam( "TBD", "false", "xsd:boolean") );

         return response;
      }
   }

   /// <summary>
   /// Returns an integer value of 10,
   /// </summary>
   public class TbdIntegerTarget : TbdTarget
   {
      protected override MessageResponse HandleMessage( string xmlTypeDescriptor, object argument )
      {
         SuccessResponse response = new SuccessResponse( "TbdIntegerTarget" );
         // The value is the literal text "10", typed as xsd:integer.
         response.ReturnParams.Add( new ReturnParam( "TBD", "10", "xsd:integer") );

         return response;
      }
   }

   /// <summary>
   /// Returns a set of strings for a list
   /// </summary>
   public class TbdListTarget : TbdTarget
   {
      protected override MessageResponse HandleMessage( string xmlTypeDescriptor, object argument )
      {
         SuccessResponse response = new SuccessResponse( "TbdListTarget" );
         response.ReturnParams.Add( new ReturnParam( "One", "First List Entry", "xsd:string") );
         response.ReturnParams.Add( new ReturnParam( "Two", "Second List Entry", "xsd:string") );
         response.ReturnParams.Add( new ReturnParam( "Three", "Third List Entry", "xsd:string") );
         // The "Default" entry names the key "One" of the first entry, not its text.
         response.ReturnParams.Add( new ReturnParam( "Default", "One", "xsd:string") );

          return response;
      }
   }
}

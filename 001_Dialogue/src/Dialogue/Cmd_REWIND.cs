/*
 * Defines a script command that holds a topic ID from construction, sends the conversation back to
 * that topic's start when run, and prints itself as a script line.
 */
namespace Dialogue {
	/// <summary>
	/// Command for jumping to the start of a dialogue topic.
	/// </summary>
	public class Cmd_REWIND : IScriptCommand {
		/// <summary>The topic to rewind to</summary>
		private string topicID;

		/// <summary>
		/// Initializes a new instance of the <see cref="Cmd_REWIND"/> class.
		/// </summary>
		/// <param name="e">The topic to rewind to.</param>
		public Cmd_REWIND( string e ) {
			topicID = e;
		}
		
		/// <summary>
		/// Run the instruction.
		/// </summary>
		/// <param name="state">Conversation state.</param>
		public bool Run( Conversation state ) {
			state.RewindTopic( topicID );
			// Reports success unconditionally, whatever RewindTopic did.
			return true;
		}

		/// <summary>
		/// Return a string representation.
		/// </summary>
		public override string ToString() {
			// For topic "intro" this yields "REWIND $intro // REWIND constant" plus a newline.
			return string.Format( "REWIND ${0} // REWIND constant\n", this.topicID );
		}
	}
}

/*
 * Hands out copies of the committed context and adopts a copy on Commit. Copies that are never
 * committed are dropped, and the last Commit wins.
 */
namespace Infrastructure.Integration.Commands {
    public class CommandExecutionContextProvider {
        private CommandExecutionContext current;

        public CommandExecutionContextProvider() {
            current = new CommandExecutionContext();
        }

        public CommandExecutionContext GetNext() {
            return current.Clone();
        }

        public void Commit(CommandExecutionContext context) {
            current = context;
        }
    }
}

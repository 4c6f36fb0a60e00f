/*
 * Empty command: it holds no values, so only its type tells it apart.
 */
using Infrastructure.Integration.Commands;

namespace Integration.Import {
    public class CreateSystem : ICommand {}
}

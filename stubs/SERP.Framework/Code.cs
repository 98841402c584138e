// Stand-in for SERP.Framework's result code; callers cast HTTP-style numbers to it.
namespace SERP.Framework.Models;

public enum Code {
}

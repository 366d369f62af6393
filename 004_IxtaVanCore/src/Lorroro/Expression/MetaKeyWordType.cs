/*
 * Expression engine opcodes: space markers, operators, constants, built-in functions and custom
 * entries.
 */
namespace Lorroro.Expression;

// 元操作码
public enum MetaKeyWordType : ulong
{
    None = 0,        // 空

    Unknown = 1,     // 无效值

    // 配合工厂读取
    StartOfSpace = 2,       // ‘{’
    /// <summary>
    /// From here members are numbered implicitly upward from StartOfSpace = 2, so Add is 5 and
    /// inserting a member shifts every later value.
    /// </summary>
    EndOfSpace,             // ‘}’
    SplitOfSpace,           // ‘|’

    // 运算符
    Add,             // +
    Sub,             // -
    Mul,             // *
    Div,             // /
    Pow,             // ^
    Mod,             // %

    // 变量
    PI,              // pi
    E,               // e

    // 系统内置函数
    rand,
    abs,
    sin,
    cos,
    tan,
    ceil,
    floor,
    rad,
    deg,
    max,
    min,

    // 自定义命令
    custom,

    // 系统自定义公式运算符
    SysConst,
}

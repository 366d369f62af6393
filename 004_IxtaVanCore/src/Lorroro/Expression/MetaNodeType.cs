/*
 * Node kinds of the expression tree as flag values; each subtype keeps its family's base bit, such
 * as 0x10 for operators.
 */
using System;

namespace Lorroro.Expression;

[Flags]
public enum MetaNodeType
{
    Error = 0,              // 错误节点
    Empty = 1,              // 空节点

    Operator = 0x10,            // 运算
    OperatorSingle = 0x11,      // 单目运算符
    OperatorBinary = 0x12,      // 双目运算符

    Value = 0x4,                // 值
    ValueNum = 0x5,             // 数字
    ValueConst = 0x6,           // 常量
    ValueVar = 0x7,             // 变量

    Function = 0x8,             // 函数
    /// <summary>
    /// Parameter counts run consecutively, so a FunctionParaN value equals 0x9 plus N; for example,
    /// FunctionPara2 is 0xB.
    /// </summary>
    FunctionPara0 = 0x9,        // 函数参数0个
    FunctionPara1 = 0xA,        // 函数参数1个
    FunctionPara2 = 0xB,        // 函数参数2个
    FunctionPara3 = 0xC,        // 函数参数3个
    FunctionPara4 = 0xD,        // 函数参数4个
    FunctionPara5 = 0xE,        // 函数参数5个
    FunctionPara6 = 0xF,        // 函数参数6个
}

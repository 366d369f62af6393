/*
 * Evaluates typed formula strings with FormulaBuilder and the default function and constant
 * catalogs, returning success as a bool and the value through an out parameter. TryCalculate2 maps
 * full-width Chinese punctuation to ASCII before calling TryCalculate. TryCalculateF and
 * CheckExpressionValidation make the same library call but treat NaN, infinity and blank input
 * differently.
 */
using Lorroro.Expression;
using System.Collections.Generic;

namespace IxtaVan.Core.Helper
{
    public static class CalculateHelper
    {
        /// <summary>
        /// 计算表达式(先把中文替换)
        /// </summary>
        /// <param name="formula"></param>
        /// <param name="dvalue"></param>
        /// <returns></returns>
        public static bool TryCalculate2(this string formula, out double dvalue)
        {
            //把部分中文转标点
            formula = formula.Replace('。', '.');
            formula = formula.Replace('，', ',');
            formula = formula.Replace('（', '(');
            formula = formula.Replace('）', ')');

            return TryCalculate(formula, out dvalue);
        }
        
        /// <summary>
        /// 计算表达式
        /// </summary>
        /// <param name="formula"></param>
        /// <param name="dvalue"></param>
        /// <returns></returns>
        public static bool TryCalculate(this string formula, out double dvalue)
        {
            dvalue = 0;
            try
            {
                List<MetaNode> metaNodes;
                MetaNode result;
                double rvalue;
                int errorIndex;
                FormulaBuilder.CalculateExpression(formula, 0, FunctionCatalog.DefaultFunctions, SystemConstCatalog.DefaultSystemConsts, out metaNodes, out result, out rvalue, out errorIndex);
                // An errorIndex other than -1 marks a parse or evaluation failure, and rvalue is
                // then ignored.
                if (errorIndex != -1)
                {
                    return false;
                }
                dvalue = rvalue;
                // A true result is always a finite double; NaN or infinity is reported as failure
                // with dvalue reset to 0.
                if (double.IsInfinity(dvalue) || double.IsNaN(dvalue))
                {
                    dvalue = 0;
                    return false;
                }
                return true;
            }
            catch(System.Exception ex)
            {
                // The exception is swallowed after its message is passed to Visitor.SendMessage,
                // and the method falls through to return false.
                Visitor.SendMessage(ex.Message);
            }
            return false;
        }

        public static bool TryCalculateF(this string formula, out float fvalue)
        {
            fvalue = 0;
            try
            {
                List<MetaNode> metaNodes;
                MetaNode result;
                double rvalue;
                int errorIndex;
                FormulaBuilder.CalculateExpression(formula, 0, FunctionCatalog.DefaultFunctions, SystemConstCatalog.DefaultSystemConsts, out metaNodes,out result, out rvalue,out errorIndex);
                if (errorIndex != -1)
                {
                    return false;
                }
                // Unlike TryCalculate, only NaN fails here, and it is tested on the double before
                // narrowing.
                if (double.IsNaN(rvalue))
                {
                    return false;
                }
                fvalue = (float)rvalue;
                // An infinite double, or a finite one beyond float range such as 1e40, is infinity
                // after the cast; it is replaced by 0 and still reported as success.
                if (float.IsInfinity(fvalue))
                {
                    fvalue = 0;
                }
                return true;
            }
            catch(System.Exception ex)
            {
                Visitor.SendMessage(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// 检测表达式的合法性
        /// </summary>
        /// <param name="formula"></param>
        /// <param name="errorPosition"></param>
        /// <returns>-1表示合法;否则为出错位置, formula为空或者null返回表达式缺失, 位置为1</returns>
        public static bool CheckExpressionValidation(this string formula, out int errorPosition)
        {
            // Blank or null input returns false with errorPosition 1. A valid formula returns true
            // with -1.
            if (string.IsNullOrWhiteSpace(formula))
            {
                errorPosition = 1;
                return false;
            }

            float fvalue = 0;

            try
            {
                List<MetaNode> metaNodes;
                MetaNode result;
                double rvalue;
                FormulaBuilder.CalculateExpression(formula, 0, FunctionCatalog.DefaultFunctions, SystemConstCatalog.DefaultSystemConsts, out metaNodes, out result, out rvalue, out errorPosition);
                if (errorPosition != -1)
                {
                    return false;
                }
                // The check runs on the narrowed float, so a value beyond float range counts as
                // invalid here even though TryCalculateF accepts it.
                fvalue = (float)rvalue;
                if (float.IsInfinity(fvalue))
                {
                    return false;
                }
                if (float.IsNaN(fvalue))
                {
                    return false;
                }
                return true;
            }
            catch(System.Exception) { }
            // When CalculateExpression throws, its out value may be unassigned, so it is set here,
            // with 0 marking this case.
            errorPosition = 0;
            return false;
        }


    }
}

namespace Dorlatra.CyteLor.Common
{
    /// <summary>
    /// 响应状态码
    /// </summary>
    public enum ResultCode
    {
        /// <summary>
        /// 执行成功->{code":200,"msg":"success"}
        /// </summary>
        SUCCESS  =200,
        /// <summary>
        /// 通用错误码->{code":500,"msg":"common_fail"}
        /// </summary>
        COMMON_FAIL  =500,
        /// <summary>
        /// 参数不合法->{code":1001,"msg":"param_not_valid"
        /// </summary>
        PARAM_NOT_VALID  =1001,
        /// <summary>
        /// 参数为空->{code":1002,"msg":"param_is_blank"
        /// </summary>
        PARAM_IS_BLANK=1002,
        /// <summary>
        /// 参数类型错误->{code":1003,"msg":"param_type_error"
        /// </summary>
        PARAM_TYPE_ERROR =1003,
        /// <summary>
        /// 参数缺失->{code":1004,"msg":"param_not_complete"
        /// </summary>
        PARAM_NOT_COMPLETE  =1004,
        /// <summary>
        /// 订单未找到->{code":1005,"msg":"order_not_find"
        /// </summary>
        ORDER_NOT_FIND =1005,
        /// <summary>
        /// 订单支付成功->{code":1006,"msg":"order_pay_success"
        /// </summary>
        ORDER_PAY_SUCCESS=1006,
        /// <summary>
        /// 订单支付失败->{code":1007,"msg":"order_pay_fail"
        /// </summary>
        ORDER_PAY_FAIL  =1007,

        /// <summary>
        /// 用户未登陆
        /// </summary>
        USER_NOT_LOGIN  =2001,
        /// <summary>
        /// 账户已过期->{code":2002,"msg":"user_account_expired"
        /// </summary>
        USER_ACCOUNT_EXPIRED=2002,
        /// <summary>
        /// 用户名或密码错误->{code":2003,"msg":"user_credentials_error"
        /// </summary>
        USER_CREDENTIALS_ERROR  =2003,
        /// <summary>
        /// 密码已过期->{code":2004,"msg":"user_credentials_expired"
        /// </summary>
        USER_CREDENTIALS_EXPIRED  =2004,
        /// <summary>
        /// 账户被禁用->{code":2005,"msg":"user_account_disable"
        /// </summary>
        USER_ACCOUNT_DISABLE  =2005,
        /// <summary>
        /// 账户被锁定->{code":2006,"msg":"user_account_locked"
        /// </summary>
        USER_ACCOUNT_LOCKED =2006,
        /// <summary>
        /// 未找到该用户->{code":2007,"msg":"user_account_not_exist"
        /// </summary>
        USER_ACCOUNT_NOT_EXIST =2007,
        /// <summary>
        /// 用户名已存在->{code":2008,"msg":"user_account_already_exist"
        /// </summary>
        USER_ACCOUNT_ALREADY_EXIST =2008,
        /// <summary>
        /// 您的账户可能在其他位置登陆，建议修改密码->{code":2009,"msg":"user_account_use_by_others"
        /// </summary>
        USER_ACCOUNT_USE_BY_OTHERS =2009,
        /// <summary>
        /// 没有权限->{code":2010,"msg":"no_permission"
        /// </summary>
        NO_PERMISSION  =2010,
        /// <summary>
        /// 无效或过期的验证码->{code":2011,"msg":"smscode_expire"
        /// </summary>
        SMSCODE_EXPIRE =2011,
        /// <summary>
        /// 文件不存在->2012
        /// </summary>
        FILE_NOTEXIST=2012,
        /// <summary>
        /// 用户未注册->2013
        /// </summary>
        USER_NOTREGISTER=2013,
        /// <summary>
        /// 用户未扫码->2014
        /// </summary>
        USER_UNSCAN_CODE=2014,

        /// <summary>
        /// 请求失败->400
        /// </summary>
        FAILURE=400,

        /// <summary>
        /// 未授权->401
        /// </summary>
        UN_AUTHORIZED=401
    }
}

/*
 * Ways to handle a validation error, numbered 0 to 2 with None as the zero default.
 */
using System;

namespace DrasaNia.Framework
{
	public enum ValidateMode
	{
		None,					//不验证
		Exception,				//如验证错误抛出异常
		WriteLog,				//如验证错误则写入日志
	}
}

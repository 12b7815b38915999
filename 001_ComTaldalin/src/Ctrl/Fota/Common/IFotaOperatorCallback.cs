using System;
using Android.Runtime;

namespace Com.Taldalin.Ctrl.Fota.Common {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.taldalin.ctrl.fota.common']/interface[@name='IFotaOperatorCallback']"
	[Register ("com/taldalin/ctrl/fota/common/IFotaOperatorCallback", "", "Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallbackInvoker")]
	public interface IFotaOperatorCallback : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
	{

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.fota.common']/interface[@name='IFotaOperatorCallback']/method[@name='onConnectionStateChange' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onConnectionStateChange", "(I)V", "GetOnConnectionStateChange_IHandler:Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallbackInvoker, BtNotifyBindingAndroid")]
		void OnConnectionStateChange (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.fota.common']/interface[@name='IFotaOperatorCallback']/method[@name='onCustomerInfoReceived' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("onCustomerInfoReceived", "(Ljava/lang/String;)V", "GetOnCustomerInfoReceived_Ljava_lang_String_Handler:Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallbackInvoker, BtNotifyBindingAndroid")]
		void OnCustomerInfoReceived (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.fota.common']/interface[@name='IFotaOperatorCallback']/method[@name='onFotaVersionReceived' and count(parameter)=1 and parameter[1][@type='com.taldalin.ctrl.fota.common.FotaVersion']]"
		[Register ("onFotaVersionReceived", "(Lcom/taldalin/ctrl/fota/common/FotaVersion;)V", "GetOnFotaVersionReceived_Lcom_taldalin_ctrl_fota_common_FotaVersion_Handler:Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallbackInvoker, BtNotifyBindingAndroid")]
		void OnFotaVersionReceived (global::Com.Taldalin.Ctrl.Fota.Common.FotaVersion p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.fota.common']/interface[@name='IFotaOperatorCallback']/method[@name='onProgress' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onProgress", "(I)V", "GetOnProgress_IHandler:Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallbackInvoker, BtNotifyBindingAndroid")]
		void OnProgress (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.fota.common']/interface[@name='IFotaOperatorCallback']/method[@name='onStatusReceived' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onStatusReceived", "(I)V", "GetOnStatusReceived_IHandler:Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallbackInvoker, BtNotifyBindingAndroid")]
		void OnStatusReceived (int p0);

	}
}

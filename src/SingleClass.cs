/*
 * Holds one lazily created shared object whose public fields pass values between callers using
 * GetInstance.
 */
using UnityEngine;

public class SingleClass {

	private static SingleClass instance;//定义静态实例变量
	public bool isFreshNum;
	public int receiveMailNumTemp;
	public string deleteKey=string.Empty;//定义一个键
	public bool openAfterDialog;

	private  SingleClass(){}//构造函数私有

	//定义方法获取对象
	public static SingleClass GetInstance(){
		// The first call creates the instance, and every later call returns that same object.
		if (instance == null) {
			instance = new SingleClass();	
		}
		return instance;
	}
		
	

}

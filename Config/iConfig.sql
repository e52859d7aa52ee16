-- iConfig database, applied by SQLiteHelper when Config/iConfig.db is missing
CREATE TABLE deviceType(typeid TEXT PRIMARY KEY, typename TEXT NOT NULL);
CREATE TABLE devcomMgr(d_id INTEGER, channel TEXT, sn TEXT, addr INTEGER, dtype TEXT);
CREATE TABLE devnetMgr(d_id INTEGER, channel TEXT, sn TEXT, addr INTEGER, ipaddr TEXT, dtype TEXT);
CREATE TABLE subPage(subid TEXT, parentid TEXT, devtypes TEXT, password TEXT);
CREATE TABLE sub_new_Page(subid TEXT, parentid TEXT, devtypes TEXT, password TEXT);
CREATE TABLE languageText(Msgid INTEGER PRIMARY KEY, MsgText TEXT UNIQUE, Cn TEXT, En TEXT);
CREATE TABLE login(Id INTEGER PRIMARY KEY, Password TEXT);
CREATE TABLE viewPoint(view TEXT, pointno INTEGER, Cn TEXT, En TEXT);

-- 1 general, 2 advance, 3 super
INSERT INTO login VALUES(1,'user1111'),(2,'admin2222'),(3,'super3333');

-- 0xA0xx inverter; the CX series speaks the new protocol
INSERT INTO deviceType VALUES('A001','SG30KTL'),('A002','SG60KTL'),('A080','SG110CX');

-- texts of the code (MsgText, Cn, En)
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('autoAssign_addr','Assign addresses to the devices found automatically?','Assign addresses to the devices found automatically?');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('autoIPoutindex','The IP range is too small for the number of devices.','The IP range is too small for the number of devices.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('btn_no','No','No');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('btn_yes','Yes','Yes');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('checkdelete','Please check the devices to delete.','Please check the devices to delete.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('column_devaddr','Address','Address');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('column_ipaddr','IP','IP');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('column_newaddr','New address','New address');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('column_newipaddr','New IP','New IP');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('column_no','No.','No.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('column_pointname','Point','Point');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('column_sn','SN','SN');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('column_text_com','COM','COM');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('column_text_net','NET','NET');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('column_type','Type','Type');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('column_value','Value','Value');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('comcheck','No serial port found on this computer.','No serial port found on this computer.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('comnuuse','The serial port cannot be opened.','The serial port cannot be opened.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('errorIPstr','Invalid IP address.','Invalid IP address.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('ipUnreachable','is unreachable.','is unreachable.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('ipconflict','IP address conflict.','IP address conflict.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('localIpRepeat','The IP is the same as this computer''s IP.','The IP is the same as this computer''s IP.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('modbusaddrconflict','Modbus address conflict.','Modbus address conflict.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgAssignAddrAuto','Assigning addresses, please wait......','Assigning addresses, please wait......');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgBaundAdjust','Adjusting baud rate','Adjusting baud rate');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgChCfg8','Channel configuration','Channel configuration');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgCommDevice','Device','Device');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgDeleteFile','Delete','Delete');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgDevJoinCheck','Devices of the old and the new protocol cannot be handled together.','Devices of the old and the new protocol cannot be handled together.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgDevStateUping','Device is upgrading','Device is upgrading');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgGnetMode0','Mode 0','Mode 0');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgGnetMode1','Mode 1','Mode 1');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgGnetMode2','Mode 2','Mode 2');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgGnetMode3','Mode 3','Mode 3');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgGnetMode4','Mode 4','Mode 4');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgGnetMode5','Mode 5','Mode 5');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgMultiIP','This computer has several IP addresses; keep one.','This computer has several IP addresses; keep one.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgNewProtect','New protection','New protection');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgNodefine','The server did not respond.','The server did not respond.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgOperating','Operating...','Operating...');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgPowerlimit0','Power limit off','Power limit off');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgPowerlimit1','Power limit mode 1','Power limit mode 1');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgPowerlimit2','Power limit mode 2','Power limit mode 2');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgPowerlimit3','Power limit mode 3','Power limit mode 3');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgPowerlimit4','Power limit mode 4','Power limit mode 4');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgPowerlimit5','Power limit mode 5','Power limit mode 5');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgPowerlimit6','Power limit mode 6','Power limit mode 6');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgPowerlimit7','Power limit mode 7','Power limit mode 7');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgPowerlimit8','Power limit mode 8','Power limit mode 8');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgReadMcuVer','Read MCU version','Read MCU version');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgSendConfirm','Sending confirmation,please waiting......','Sending confirmation,please waiting......');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgSetipTip','Please set a valid IP on this computer first.','Please set a valid IP on this computer first.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgSureToSet','Are you sure to set?','Are you sure to set?');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpAbnorm1','Not login','Not login');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpAbnorm2','Wrong password','Wrong password');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpAbnorm3','Timeout exit','Timeout exit');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpAbnorm4','Exit','Exit');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpAbnorm5','Machine model mismatch','Machine model mismatch');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpAbnorm6','Firmware version mismatch','Firmware version mismatch');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpAbnorm7','Auto/forced upgrade','Auto/forced upgrade');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpAbnorm8','Insufficient program space','Insufficient program space');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpAbnorm9','Miss package in broadcast transmissions','Miss package in broadcast transmissions');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpAbnormX','File check failure','File check failure');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpAbnormalPro','Upgrade abnormal','Upgrade abnormal');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpAdBaudWsFail','Baud rate handshake failed.','Baud rate handshake failed.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpAdjustBaundFail','Failed to restore the PC baud rate.','Failed to restore the PC baud rate.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpAdjustBaundSucc','The PC baud rate is restored.','The PC baud rate is restored.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpAdjustCondWro','The device does not allow baud rate adjustment.','The device does not allow baud rate adjustment.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpAdjustingBaund','Adjusting baud rate...','Adjusting baud rate...');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpAftVer','Version after','Version after');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpAfterReFail','Failed to read the version after upgrade.','Failed to read the version after upgrade.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpBefVer','Version before','Version before');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpBeforeReFail','Failed to read the version before upgrade.','Failed to read the version before upgrade.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpComFailWsFail','Communication failed.','Communication failed.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpComFailWsSucc','Communication restored.','Communication restored.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpEnd0','DSP upgrade end.','DSP upgrade end.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpEnd1','downward upgrade end.','downward upgrade end.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpEnd3','Upgrade end.','Upgrade end.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpExit1','Failed to Inquire the state,exit.','Failed to Inquire the state,exit.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpExit2','Failed to Loop send data, exit.','Failed to Loop send data, exit.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpExit3','DSP upgrade failure,exit.','DSP upgrade failure,exit.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpExit4','Upgrade failure.','Upgrade failure.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpExit5','Upgrade fault, exit.','Upgrade fault, exit.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpExit6','Upgrade success.','Upgrade success.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpExit7','Upgrade stopped, exit.','Upgrade stopped, exit.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpExit8','Logout, exit.','Logout, exit.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpExitUp','Exit upgrade,please waiting......','Exit upgrade,please waiting......');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpFail','Upgrade failed','Upgrade failed');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpFail0','Failed to read the series number of package that Level 1 send downward.','Failed to read the series number of package that Level 1 send downward.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpFail1','file check failure.','file check failure.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpFail2','Communication failed! Failed to read the upgrade protocol version of device.','Communication failed! Failed to read the upgrade protocol version of device.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpFailExitForced','Fail: forced upgrade cancelled','Fail: forced upgrade cancelled');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpFailNoMatFile','Fail: no matching file','Fail: no matching file');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpFailRevNewVers','Fail: version not read','Fail: version not read');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpFailStopUp','Fail: Stop upgrade','Fail: Stop upgrade');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpFilePackNum','File packages:','File packages:');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpForcedUp','The device already has this version. Force the upgrade?','The device already has this version. Force the upgrade?');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpLcdSendNum','LCD send package downward ,the series number :','LCD send package downward ,the series number :');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpLcdSendNumFail','Failed to read the series number of package that LCD send downward.','Failed to read the series number of package that LCD send downward.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpNoData0','No data is returned, please check the communication.','No data is returned, please check the communication.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpNoData1','No matching upgrade version.','No matching upgrade version.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpNoFile','Please add an upgrade file.','Please add an upgrade file.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpNumber','Number','Number');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpProgress','Progress','Progress');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpReTime','Remaining time','Remaining time');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpRead0','Read the upgrade protocol version of device:','Read the upgrade protocol version of device:');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpRead1','Inquires the upgrade state','Inquires the upgrade state');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpRead2','Failed to inquires the upgrade state.','Failed to inquires the upgrade state.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpRead3','upgrade state:','upgrade state:');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpRead4','Upgrade abnormal:','Upgrade abnormal:');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpReadAttInDef','Read device attributes','Read device attributes');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpReadAttInDefFail','Failed to read the device attributes.','Failed to read the device attributes.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpResDefBaud','Restore default baud rate','Restore default baud rate');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpResDefBaudSucc','Default baud rate restored.','Default baud rate restored.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpRev','Receive:','Receive:');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpSend','Send:','Send:');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpSendExitTeFail','Failed to send the exit command.','Failed to send the exit command.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpSet0','Set upgrade data:','Set upgrade data:');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpSet1','target address','target address');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpSet2','Send exit command.','Send exit command.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpSet3','Send handshake login information.','Send handshake login information.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpSet4','Send upgrade data,the package serial number:','Send upgrade data,the package serial number:');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpSet5','Complement package:Send upgrade data,the package serial number:','Complement package:Send upgrade data,the package serial number:');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpSet6','Level 1 send package downward ,the series number :','Level 1 send package downward ,the series number :');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpSet7','Set target series','Set target series');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpSetRetryTime','Communication retry times:','Communication retry times:');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpStart0','Start upgrade','Start upgrade');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpStartForced','Start forced upgrade','Start forced upgrade');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpStartMat','Start matched upgrade','Start matched upgrade');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpStartUp','Upgrade started','Upgrade started');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpState1','Not upgraded','Not upgraded');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpState2','Upgrading…','Upgrading…');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpState3','Fault','Fault');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpState4','Upgrade success','Upgrade success');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpState5','Downward upgrading','Downward upgrading');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpState6','Downward upgrade end','Downward upgrade end');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpState7','The level upgrade end','The level upgrade end');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpSucc','Upgrade successful','Upgrade successful');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpSuccess0','file transfer successfully.','file transfer successfully.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpTabAppVer','External version','External version');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpTabDevVer','Internal version','Internal version');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpTabPath','File','File');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpTabResult','Upgrade result','Upgrade result');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpTip0','Please enable V1 version upgrade software.','Please enable V1 version upgrade software.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpToTime','Total time','Total time');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpVerCurr','Current version','Current version');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpVerExist','File error','File error');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpVerMatch','Version matches','Version matches');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpVerNoMatch','Version does not match','Version does not match');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpVersion','Version','Version');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUpgradeLoad','Loading failed, please open the upgrade page again.','Loading failed, please open the upgrade page again.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgUping','Firmware upgrade in progress.Press yes to stop the upgrade.','Firmware upgrade in progress.Press yes to stop the upgrade.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgWriteFault','Write failed','Write failed');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('msgport_error','Port error','Port error');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('nodevice','No device found, please search again!','No device found, please search again!');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('onlyonedev','Please select only one device.','Please select only one device.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pageRead','Read','Read');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pageSet','Set','Set');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('readfailure','Read failed','Read failed');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('readsuccess','Read successfully','Read successfully');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_continue','Some devices may not have answered. Continue searching?','Some devices may not have answered. Continue searching?');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_first','Search for devices now?','Search for devices now?');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('searchipRemaind','Reminder','Reminder');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('setfailure','Set failed','Set failed');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('setipRepeat','Repeated IP address.','Repeated IP address.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('setover','Set successfully','Set successfully');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('subweberror','子网掩码无效。','The subnet mask is not valid.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('sureUpdate','Are you sure to update?','Are you sure to update?');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('title_ask','Question','Question');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('updateover','Update finished','Update finished');

-- pages
-- subPage (old protocol) / sub_new_Page (CX): subid, parentid, devtypes, passwords allowed (general user1111, advance admin2222, super super3333)
-- 2 system: 1 date, 2 language, 3 energy compensation, 4 energy add, 5 altitude, 6 reset, 7 reset 30050, 8 restore three screens; 4 protection: 1 fault mask, 2 ISO, 3 grid protection; 7 SN
INSERT INTO subPage VALUES('1','2','SG30KTL,SG60KTL','user1111,admin2222,super3333'),('2','2','SG30KTL,SG60KTL','user1111,admin2222,super3333');
INSERT INTO subPage VALUES('3','2','SG30KTL,SG60KTL','admin2222,super3333'),('4','2','SG30KTL,SG60KTL','admin2222,super3333'),('6','2','SG30KTL,SG60KTL','admin2222,super3333'),('7','2','SG30KTL,SG60KTL','admin2222,super3333'),('8','2','SG30KTL,SG60KTL','admin2222,super3333');
INSERT INTO subPage VALUES('1','3-1','SG30KTL,SG60KTL','user1111,admin2222,super3333'),('2','3-1','SG30KTL,SG60KTL','user1111,admin2222,super3333'),('3','3-1','SG30KTL,SG60KTL','user1111,admin2222,super3333');
INSERT INTO subPage VALUES('1','3-2','SG30KTL,SG60KTL','user1111,admin2222,super3333');
INSERT INTO subPage VALUES('1','3-3','SG30KTL,SG60KTL','user1111,admin2222,super3333'),('2','3-3','SG30KTL,SG60KTL','user1111,admin2222,super3333'),('3','3-3','SG30KTL,SG60KTL','user1111,admin2222,super3333');
INSERT INTO subPage VALUES('1','3-4','SG30KTL,SG60KTL','user1111,admin2222,super3333');
INSERT INTO subPage VALUES('1','3-5','SG30KTL,SG60KTL','user1111,admin2222,super3333');
INSERT INTO subPage VALUES('1','3-6','SG30KTL,SG60KTL','user1111,admin2222,super3333');
INSERT INTO subPage VALUES('1','3-7','SG30KTL,SG60KTL','user1111,admin2222,super3333'),('2','3-7','SG30KTL,SG60KTL','user1111,admin2222,super3333');
INSERT INTO subPage VALUES('1','3-8','SG30KTL,SG60KTL','user1111,admin2222,super3333');
INSERT INTO subPage VALUES('1','3-9','SG30KTL,SG60KTL','admin2222,super3333');
INSERT INTO subPage VALUES('1','3-10','SG30KTL,SG60KTL','user1111,admin2222,super3333');
INSERT INTO subPage VALUES('1','4','SG30KTL,SG60KTL','admin2222,super3333'),('2','4','SG30KTL,SG60KTL','admin2222,super3333');
INSERT INTO subPage VALUES('1','5','SG30KTL,SG60KTL','admin2222,super3333'),('2','5','SG30KTL,SG60KTL','admin2222,super3333'),('3','5','SG30KTL,SG60KTL','admin2222,super3333'),('4','5','SG30KTL,SG60KTL','admin2222,super3333');
INSERT INTO subPage VALUES('1','7','SG30KTL,SG60KTL','admin2222,super3333');
INSERT INTO subPage VALUES('1','9-1','SG30KTL,SG60KTL','admin2222,super3333'),('2','9-1','SG30KTL,SG60KTL','admin2222,super3333'),('3','9-1','SG30KTL,SG60KTL','admin2222,super3333'),('4','9-1','SG30KTL,SG60KTL','admin2222,super3333');
INSERT INTO subPage VALUES('1','9-2','SG30KTL,SG60KTL','admin2222,super3333');
INSERT INTO subPage VALUES('1','9-3','SG30KTL,SG60KTL','admin2222,super3333');
INSERT INTO subPage VALUES('1','9-4','SG30KTL,SG60KTL','admin2222,super3333'),('2','9-4','SG30KTL,SG60KTL','admin2222,super3333');
INSERT INTO subPage VALUES('1','9-5','SG30KTL,SG60KTL','admin2222,super3333');
INSERT INTO subPage VALUES('1','9-6','SG30KTL,SG60KTL','admin2222,super3333');
INSERT INTO subPage VALUES('1','9-7','SG30KTL,SG60KTL','admin2222,super3333');
INSERT INTO sub_new_Page VALUES('1','2','SG110CX','user1111,admin2222,super3333'),('2','2','SG110CX','user1111,admin2222,super3333');
INSERT INTO sub_new_Page VALUES('5','2','SG110CX','admin2222,super3333'),('6','2','SG110CX','admin2222,super3333'),('7','2','SG110CX','admin2222,super3333'),('8','2','SG110CX','admin2222,super3333');
INSERT INTO sub_new_Page VALUES('1','3-1','SG110CX','user1111,admin2222,super3333'),('2','3-1','SG110CX','user1111,admin2222,super3333'),('3','3-1','SG110CX','user1111,admin2222,super3333');
INSERT INTO sub_new_Page VALUES('1','3-2','SG110CX','user1111,admin2222,super3333');
INSERT INTO sub_new_Page VALUES('1','3-3','SG110CX','user1111,admin2222,super3333'),('2','3-3','SG110CX','user1111,admin2222,super3333'),('3','3-3','SG110CX','user1111,admin2222,super3333');
INSERT INTO sub_new_Page VALUES('1','3-4','SG110CX','user1111,admin2222,super3333');
INSERT INTO sub_new_Page VALUES('1','3-5','SG110CX','user1111,admin2222,super3333');
INSERT INTO sub_new_Page VALUES('1','3-6','SG110CX','user1111,admin2222,super3333'),('2','3-6','SG110CX','user1111,admin2222,super3333'),('3','3-6','SG110CX','user1111,admin2222,super3333');
INSERT INTO sub_new_Page VALUES('1','3-7','SG110CX','user1111,admin2222,super3333'),('2','3-7','SG110CX','user1111,admin2222,super3333');
INSERT INTO sub_new_Page VALUES('1','3-8','SG110CX','user1111,admin2222,super3333'),('2','3-8','SG110CX','user1111,admin2222,super3333');
INSERT INTO sub_new_Page VALUES('1','3-9','SG110CX','admin2222,super3333');
INSERT INTO sub_new_Page VALUES('1','3-10','SG110CX','user1111,admin2222,super3333');
INSERT INTO sub_new_Page VALUES('1','4','SG110CX','admin2222,super3333'),('2','4','SG110CX','admin2222,super3333'),('3','4','SG110CX','admin2222,super3333');
INSERT INTO sub_new_Page VALUES('1','5','SG110CX','admin2222,super3333'),('2','5','SG110CX','admin2222,super3333'),('3','5','SG110CX','admin2222,super3333');
INSERT INTO sub_new_Page VALUES('4','5','SG110CX','super3333');
INSERT INTO sub_new_Page VALUES('1','7','SG110CX','admin2222,super3333');
INSERT INTO sub_new_Page VALUES('1','9-1','SG110CX','admin2222,super3333'),('2','9-1','SG110CX','admin2222,super3333');
INSERT INTO sub_new_Page VALUES('1','9-2','SG110CX','admin2222,super3333');
INSERT INTO sub_new_Page VALUES('1','9-3','SG110CX','admin2222,super3333');
INSERT INTO sub_new_Page VALUES('1','9-4','SG110CX','admin2222,super3333');
INSERT INTO sub_new_Page VALUES('1','9-5','SG110CX','admin2222,super3333');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pageRead','读取','Read');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pageSet','设置','Set');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_yg','有功功率限制','Active power limit');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_speed','功率变化速率','Power ramp rate');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_errorup','故障恢复','Fault recovery');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_wg','无功功率','Reactive power');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_runtime','启动时间','Start-up time');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_uadjust','电压调节','Voltage adjustment');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_lvrt','低电压穿越','LVRT');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_hvrt','高电压穿越','HVRT');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_freq','过频降载','Over-frequency derating');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_enet','电网限值','Grid limits');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_enetprotect','电网保护','Grid protection');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_10min','10分钟过压','10-minute over-voltage');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_islandactive','主动防孤岛','Active anti-islanding');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_islanddetect','孤岛检测','Islanding detection');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_errormask','故障屏蔽','Fault mask');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_errorrestore','故障自动恢复','Fault auto-restore');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_iso','绝缘检测','Insulation detection');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_modbus','Modbus','Modbus');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_compara','串口参数','Serial parameters');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_bank','网络上传','Network upload');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_enter','并网进入','Enter service');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_etoday','电量电价','Energy price');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_pvd','PV诊断','PV diagnosis');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_pvd2','PV诊断2','PV diagnosis 2');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_afd','电弧检测','Arc fault detection');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_di','数字输入','Digital input');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_do','数字输出','Digital output');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_pvdafd','PVD/AFD','PVD / AFD');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_xb','窄带载波','Narrowband carrier');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_ldl','漏电流','Leakage current');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_pid','PID修复','PID recovery');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_boost','BOOST','Boost');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_mppt','MPPT扫描','MPPT scan');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_ratepower','额定功率','Rated power');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_debugadv','高级调试','Advanced debug');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('pg_sn','SN更新','SN update');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_enable','使能','Enable');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_limit','功率限值','Power limit');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_rate_up','上升速率','Ramp-up rate');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_rate_down','下降速率','Ramp-down rate');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_recover_time','恢复时间','Recovery time');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_qratio','无功比例','Reactive power ratio');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_pf','功率因数','Power factor');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_uadjust','电压调节量','Voltage adjustment');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_start_time','启动等待时间','Start waiting time');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_restart_time','重启延时','Restart delay');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_vthreshold','电压阈值','Voltage threshold');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_duration','持续时间','Duration');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_fstart','起始频率','Start frequency');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_slope','降载斜率','Derating slope');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_vmax','电网电压上限','Max. grid voltage');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_vmin','电网电压下限','Min. grid voltage');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_fmax','电网频率上限','Max. grid frequency');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_fmin','电网频率下限','Min. grid frequency');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_time','时间','Time');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_mask1','电网故障屏蔽','Grid fault mask');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_mask2','PV故障屏蔽','PV fault mask');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_iso','绝缘阻抗阈值','Insulation threshold');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_baud','波特率','Baud rate');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_delay','应答延时','Reply delay');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_parity','校验(0无 1奇 2偶)','Parity (0 none, 1 odd, 2 even)');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_stopbits','停止位','Stop bits');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_period','周期','Period');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_price','电价','Energy price');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_offset','时间偏移','Time offset');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_threshold','阈值','Threshold');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_level','灵敏度等级','Sensitivity level');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_mode','模式','Mode');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_pvd','PVD使能','PVD enable');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_afd','AFD使能','AFD enable');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_channel','信道','Channel');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_current','电流','Current');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_voltage','电压','Voltage');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_power','额定功率','Rated power');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_kp','Kp','Kp');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_ki','Ki','Ki');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_kd','Kd','Kd');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('p_sn','序列号','Serial number');
-- search form
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_title_first','广播搜索','Broadcast search');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_title_manual','手动搜索','Manual search');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_port','串口','Port');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_baud','波特率','Baud rate');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_parity','校验位','Parity');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_databits','数据位','Data bits');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_stopbits','停止位','Stop bits');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_beginaddr','起始地址','Start address');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_endaddr','结束地址','End address');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_devcount','设备数量','Device count');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_retry','重试次数','Retry times');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_delay','最大回复延时(ms)','Reply max delay (ms)');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_interval','广播间隔(ms)','Broadcast interval (ms)');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_localip','本机IP','Local IP');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_mask','子网掩码','Subnet mask');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_beginip','起始IP','Start IP');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_endip','结束IP','End IP');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_start','搜索','Search');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_cancel','取消','Cancel');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_addrRange','起始地址不能大于结束地址。','The start address must not be greater than the end address.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_ipRange','起始IP不能大于结束IP。','The start IP must not be greater than the end IP.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('search_maskError','子网掩码无效。','The subnet mask is not valid.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('defaultset_title','设置完成','Settings finished');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('defaultset_info','{0} 台设备，地址见设备列表。','{0} device(s); their addresses are shown in the device list.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('defaultset_pc','将本机网卡设到设备所在网段：','Set this PC''s network adapter to the devices'' subnet:');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('defaultset_gateway','默认网关','Gateway');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('defaultset_setpc','设置网卡','Set adapter');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('defaultset_fail','无法设置网卡，请手动设置。','The network adapter could not be set; please set it by hand.');
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('btn_ok','确定','OK');

-- running information view: point names by the number the grid shows (view, pointno, Cn, En; Cn = En below)
-- info: 24 rows, 1-21 left and 22-42 right, then 43|44, 45|46, 47|48 (addTable_RunInfo); info_new 1-29|30-58, debug 1-22, debug_new 1-22|23-44
INSERT INTO viewPoint(view,pointno,En) VALUES('info',1,'Device type'),('info',2,'Serial number'),('info',3,'Fault'),('info',4,'Status word'),('info',5,'Device time'),
('info',6,'DC power (W)'),('info',7,'AC active power (W)'),('info',8,'Total load power (W)'),('info',9,'Total energy (kWh)'),('info',10,'Daily energy (kWh)'),
('info',11,'Battery voltage (V)'),('info',12,'Total running time (h)'),('info',13,'Internal temperature (°C)'),('info',14,'MPPT1 voltage (V)'),('info',15,'MPPT1 current (A)'),
('info',16,'MPPT2 voltage (V)'),('info',17,'MPPT2 current (A)'),('info',18,'MPPT3 voltage (V)'),('info',19,'MPPT3 current (A)'),('info',20,'Charge voltage (V)'),
('info',21,'Equalizing voltage (V)'),('info',22,'Output type'),('info',23,'Phase A voltage (V)'),('info',24,'Phase A current (A)'),('info',25,'Power reduction start (kW)'),
('info',26,'Phase B voltage (V)'),('info',27,'Phase B current (A)'),('info',28,'Power reduction end (kW)'),('info',29,'Phase C voltage (V)'),('info',30,'Phase C current (A)'),
('info',31,'Genset/load limit power (kW)'),('info',32,'Other power management'),('info',33,'Load power factor'),('info',34,'Load frequency (Hz)'),('info',35,'Load A current (A)'),
('info',36,'Load A voltage (V)'),('info',37,'Load A active power (kW)'),('info',38,'Load A reactive power (kvar)'),('info',39,'Load A PF'),('info',40,'Load B current (A)'),
('info',41,'Load B voltage (V)'),('info',42,'Load B active power (kW)'),('info',43,'Load B reactive power (kvar)'),('info',44,'Load B PF'),('info',45,'Load C current (A)'),
('info',46,'Load C voltage (V)'),('info',47,'Load C active power (kW)'),('info',48,'Load C reactive power (kvar)');
INSERT INTO viewPoint(view,pointno,En) VALUES('info_new',1,'Device type'),('info_new',2,'Serial number'),('info_new',3,'Fault'),('info_new',4,'Status word'),('info_new',5,'Device time'),
('info_new',6,'DC power (W)'),('info_new',7,'Grid active power (W)'),('info_new',8,'Nominal power (kW)'),('info_new',9,'Total energy (kWh)'),('info_new',10,'Daily energy (kWh)'),
('info_new',11,'Battery voltage (V)'),('info_new',12,'Total running time (h)'),('info_new',13,'Internal temperature (°C)'),('info_new',14,'MPPT1 voltage (V)'),('info_new',15,'MPPT1 current (A)'),
('info_new',16,'MPPT2 voltage (V)'),('info_new',17,'MPPT2 current (A)'),('info_new',18,'MPPT3 voltage (V)'),('info_new',19,'MPPT3 current (A)'),('info_new',20,'Charge voltage (V)'),
('info_new',21,'Equalizing voltage (V)'),('info_new',22,'Float voltage (V)'),('info_new',23,'Discharge cut-off voltage (V)'),('info_new',24,'Output type'),('info_new',25,'Phase A voltage (V)'),
('info_new',26,'Phase B voltage (V)'),('info_new',27,'Phase C voltage (V)'),('info_new',28,'Phase A current (A)'),('info_new',29,'Phase B current (A)'),('info_new',30,'Phase C current (A)'),
('info_new',31,'AC active power (W)'),('info_new',32,'Reactive power (var)'),('info_new',33,'Power factor'),('info_new',34,'Grid frequency (Hz)'),('info_new',35,'Nominal reactive power (kvar)'),
('info_new',36,'Insulation resistance (kOhm)'),('info_new',37,'Battery SOC (%)'),('info_new',38,'Battery temperature (°C)'),('info_new',39,'Battery resistance coefficient'),('info_new',40,'Battery temperature compensation'),
('info_new',41,'Load power factor'),('info_new',42,'Load frequency (Hz)'),('info_new',43,'Load A current (A)'),('info_new',44,'Load A voltage (V)'),('info_new',45,'Load A active power (kW)'),
('info_new',46,'Load A reactive power (kvar)'),('info_new',47,'Load A PF'),('info_new',48,'Load B current (A)'),('info_new',49,'Load B voltage (V)'),('info_new',50,'Load B active power (kW)'),
('info_new',51,'Load B reactive power (kvar)'),('info_new',52,'Load B PF'),('info_new',53,'Load C current (A)'),('info_new',54,'Load C voltage (V)'),('info_new',55,'Load C active power (kW)'),
('info_new',56,'Load C reactive power (kvar)'),('info_new',57,'Load C PF'),('info_new',58,'Load active power (kW)');
INSERT INTO viewPoint(view,pointno,En) VALUES('debug',1,'Inverter PF setpoint'),('debug',2,'Inverter load power (kW)'),('debug',3,'Inverter output power (kW)'),('debug',4,'Active power setpoint (kW)'),
('debug',5,'Reactive power setpoint (kvar)'),('debug',6,'Reactive power (var)'),('debug',7,'Power factor'),('debug',8,'Power management mode'),('debug',9,'Grid controller present'),
('debug',10,'Renewable controller present'),('debug',11,'Heat exchanger load'),('debug',12,'Genset controller present'),('debug',13,'Inverter power factor'),('debug',14,'Inverter power working point'),
('debug',15,'Switching frequency (Hz)'),('debug',16,'HMI version'),('debug',17,'DSP version'),('debug',18,'PVD version'),('debug',19,'CPLD version'),
('debug',20,'Inverter frequency working point'),('debug',21,'Base load power working point'),('debug',22,'Inverter PF working point');
INSERT INTO viewPoint(view,pointno,En) VALUES('debug_new',1,'Output mode'),('debug_new',2,'Active power limit mode'),('debug_new',3,'Genset state'),('debug_new',4,'PV state'),('debug_new',5,'Inverter state'),
('debug_new',6,'Grid voltage L1 (V)'),('debug_new',7,'Grid voltage L2 (V)'),('debug_new',8,'Grid voltage L3 (V)'),('debug_new',9,'Grid active power L1 (W)'),('debug_new',10,'Grid active power L2 (W)'),
('debug_new',11,'Grid active power L3 (W)'),('debug_new',12,'Grid active power (W)'),('debug_new',13,'Genset frequency (Hz)'),('debug_new',14,'Grid frequency (Hz)'),('debug_new',15,'Inverter voltage L1 (V)'),
('debug_new',16,'Inverter voltage L2 (V)'),('debug_new',17,'Inverter voltage L3 (V)'),('debug_new',18,'System failure code'),('debug_new',19,'System warning code'),('debug_new',20,'Custom alarm code'),
('debug_new',21,'Machine lock state'),('debug_new',22,'DC bus voltage (V)'),('debug_new',23,'DC bus amplitude (V)'),('debug_new',24,'Inverter current L1 (A)'),('debug_new',25,'Inverter current L2 (A)'),
('debug_new',26,'Inverter current L3 (A)'),('debug_new',27,'Inverter active power L1 (W)'),('debug_new',28,'Inverter active power L2 (W)'),('debug_new',29,'Inverter active power L3 (W)'),('debug_new',30,'Grid current L1 (A)'),
('debug_new',31,'Grid current L2 (A)'),('debug_new',32,'Grid current L3 (A)'),('debug_new',33,'Inverter reactive power L1 (var)'),('debug_new',34,'Inverter reactive power L2 (var)'),('debug_new',35,'Inverter reactive power L3 (var)'),
('debug_new',36,'Genset current A (A)'),('debug_new',37,'Genset current B (A)'),('debug_new',38,'Operating mode'),('debug_new',39,'Active power working point (%)'),('debug_new',40,'Power factor setpoint'),
('debug_new',41,'Frequency working point (Hz)'),('debug_new',42,'Base load power (W)'),('debug_new',43,'Inverter PF'),('debug_new',44,'Switching frequency (Hz)');
UPDATE viewPoint SET Cn=En;
-- fault texts of register 5038 (LanType.getErrorText)
INSERT OR IGNORE INTO languageText(MsgText,Cn,En) VALUES('fault_0','正常','No fault'),('fault_1','电网过压','Grid overvoltage'),('fault_2','电网欠压','Grid undervoltage'),
('fault_3','电网过频','Grid overfrequency'),('fault_4','电网欠频','Grid underfrequency'),('fault_5','孤岛','Islanding'),('fault_6','绝缘阻抗低','Low insulation resistance'),
('fault_7','漏电流过大','Leakage current too high'),('fault_8','过温','Overtemperature'),('fault_9','直流过压','PV overvoltage');

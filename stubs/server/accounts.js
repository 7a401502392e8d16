// Accounts: settings, the update check, log in, saved sessions, sign up with an OTP, password reset,
// Google sign-in and adding a mobile number to an account. Adds to the context the helpers that the
// other parts use: newUser, byMobile, sendOtp, takeOtp.
const crypto = require('crypto');

module.exports = (ctx) => {
  const { api, state, ok, fail, byToken, newToken, userData } = ctx;

  // The app file's link, a path on the media server (port 3011) unless it names a host.
  api.get('/update_app', (req, res) =>
    ok(res, { ...state.update, app_link: new URL(state.update.app_link, `http://${ctx.HOST}:3011`).href }));
  api.get('/app_version', (req, res) => ok(res, state.settings));
  // The operator's settings panel: changes what app_version serves (e.g. maintenance and its note).
  api.post('/admin/settings', (req, res) => ok(res, Object.assign(state.settings, req.body)));

  // One OTP per number, fresh for each request; the SMS gateway is this console.
  const otps = {};
  ctx.sendOtp = (mobile) => {
    const otp = crypto.randomInt(100000, 1000000);
    otps[mobile] = otp;
    console.log(`SMS to ${mobile}: your OTP is ${otp}`);
    return otp;
  };
  ctx.takeOtp = (mobile, otp) => {
    if (!otps[mobile] || String(otps[mobile]) !== String(otp)) return false;
    delete otps[mobile];
    return true;
  };
  ctx.byMobile = (mobile) => state.users.find((u) => mobile && u.mobileno === mobile);

  // A new account with empty wallets and its own referral code.
  ctx.newUser = (fields) => {
    const numeric_id = state.users.reduce((m, u) => Math.max(m, u.numeric_id), 1000) + 1;
    const user = {
      numeric_id, name: '', display_name: '', username: 'user' + numeric_id, mobileno: '', password: '', avatar: 0,
      profilepic: '', main_wallet: 0, win_wallet: 0, referral_code: 'LUDO' + numeric_id, referred_by: '',
      google_id: '', email: '', state: 0, total_match: 0, total_win: 0, created_at: Date.now(), ...fields,
    };
    if (!user.display_name) user.display_name = user.name;
    state.users.push(user);
    return user;
  };

  api.post('/login', (req, res) => {
    const user = ctx.byMobile(req.body.mobile_no);
    if (!user || user.password !== req.body.password) return fail(res, 'Invalid mobile number or password.');
    ok(res, userData(user, newToken(user)), 'Login successfully');
  });

  api.post('/auto_login', (req, res) => {
    const user = byToken(req.body.token);
    if (!user) return fail(res, 'Session expired, please login again.');
    ok(res, userData(user, req.body.token));
  });

  api.post('/send_otp', (req, res) => {
    if (!/^\d{10}$/.test(req.body.mobile_no || '')) return fail(res, 'Invalid mobile number.');
    if (ctx.byMobile(req.body.mobile_no)) return fail(res, 'Mobile number already registered.');
    ok(res, { otp: ctx.sendOtp(req.body.mobile_no) }, 'OTP sent');
  });

  api.post('/signup', (req, res) => {
    const { mobile_no, password, otp } = req.body;
    if (ctx.byMobile(mobile_no)) return fail(res, 'Mobile number already registered.');
    if (!ctx.takeOtp(mobile_no, otp)) return fail(res, 'Invalid OTP.');
    const user = ctx.newUser({ mobileno: mobile_no, password, name: 'Player' + mobile_no.slice(-4) });
    ok(res, userData(user, newToken(user)), 'Registered successfully');
  });

  // Forgot password: an OTP to a registered number, then a new password with it.
  api.post('/get-otp', (req, res) => {
    if (!ctx.byMobile(req.body.mobile_no)) return fail(res, 'Mobile number is not registered.');
    ok(res, { otp: ctx.sendOtp(req.body.mobile_no) }, 'OTP sent');
  });

  api.post('/otp-pass-reset', (req, res) => {
    const { mobile_no, password, otp } = req.body;
    const user = ctx.byMobile(mobile_no);
    if (!user) return fail(res, 'Mobile number is not registered.');
    if (!ctx.takeOtp(mobile_no, otp)) return fail(res, 'Invalid OTP.');
    user.password = password;
    ok(res, {}, 'Password changed successfully');
  });

  // Google sign-in: the account of that Google e-mail, made on its first sign-in.
  api.post('/google_login', (req, res) => {
    const { google_id, name } = req.body;
    if (!google_id) return fail(res, 'Google account required.');
    const user = state.users.find((u) => u.google_id === google_id)
      || ctx.newUser({ google_id, email: google_id, name });
    ok(res, userData(user, newToken(user)), 'Login successfully');
  });

  // A signed-in account (a Google one has none) adds a mobile number with the OTP sent to it.
  api.post('/googleverifyotp', (req, res) => {
    const user = ctx.auth(req, res);
    if (!user) return;
    const { mobile_no, otp } = req.body;
    if (ctx.byMobile(mobile_no)) return fail(res, 'Mobile number already registered.');
    if (!ctx.takeOtp(mobile_no, otp)) return fail(res, 'Invalid OTP.');
    user.mobileno = mobile_no;
    ok(res, userData(user, req.body.token), 'Mobile number verified');
  });
};

// Stand-in for the app's servers (Parse backend, S3, Rollbar, Google Analytics): parse-server, s3rver and recording endpoints in one process.
const fs = require('fs');
const path = require('path');
const crypto = require('crypto');
const express = require('express');
const S3rver = require('s3rver');

const settings = JSON.parse(fs.readFileSync(path.join(__dirname, '../../settings.json'), 'utf8'));
const run = path.join(__dirname, 'run');
const mail_folder = path.join(run, 'mail');
for (const folder of [mail_folder, path.join(run, 'files'), path.join(run, 's3')]) fs.mkdirSync(folder, { recursive: true });
process.chdir(run); // the files adapter keeps files under ./files, parse-server its logs under ./logs
const { ParseServer } = require('parse-server');

function write_mail(kind, { link, user }) {
	const to = user.get('email');
	const name = `${Date.now()}-${kind}-${to}.txt`;
	fs.writeFileSync(path.join(mail_folder, name), `To: ${to}\nSubject: ${kind}\n\n${link}\n`);
}

function facebook_token(id) {
	return crypto.createHmac('sha256', settings.facebook_app_secret).update(String(id)).digest('hex');
}

const server = new ParseServer({
	databaseURI: 'postgres://postgres@127.0.0.1:5433/vrplayer',
	appId: settings.parse_application_id,
	masterKey: 'vrplayer-local-master-key',
	serverURL: 'http://127.0.0.1:1337/parse',
	publicServerURL: 'http://127.0.0.1:1337/parse',
	appName: 'vrplayer',
	verifyUserEmails: true,
	preventLoginWithUnverifiedEmail: false,
	emailAdapter: {
		sendVerificationEmail: (options) => write_mail('verification', options),
		sendPasswordResetEmail: (options) => write_mail('password-reset', options),
		sendMail: () => {},
	},
	filesAdapter: { module: '@parse/fs-files-adapter' },
	allowClientClassCreation: true,
	fileUpload: { enableForPublic: true, enableForAnonymousUser: true, enableForAuthenticatedUser: true },
	auth: {
		facebook: {
			validateAppId: () => {},
			validateAuthData: (authData) => {
				if (authData.access_token !== facebook_token(authData.id)) throw new Parse.Error(Parse.Error.OBJECT_NOT_FOUND, 'Facebook auth is invalid for this user.');
			},
		},
	},
	cloud: (Parse) => {
		Parse.Cloud.define('hello', (request) => ({ echo: request.params }));
	},
});

const recorded = [];
function record(request, response, answer) {
	recorded.push({ path: request.path, query: request.query, body: request.body || {} });
	response.json(answer);
}

async function main() {
	await server.start();
	const app = express();
	app.use('/parse', server.app);
	app.post('/rollbar/api/1/item/', express.json({ limit: '10mb', type: () => true }), (request, response) =>
		record(request, response, { err: 0, result: { uuid: crypto.randomUUID() } }));
	app.all('/collect', express.urlencoded({ extended: false, type: () => true }), (request, response) => record(request, response, {}));
	app.get('/recorded', (request, response) => response.json(recorded));
	app.listen(1337, '127.0.0.1');
	await new S3rver({
		port: 4569, address: '127.0.0.1', directory: path.join(run, 's3'), silent: true,
		configureBuckets: [{ name: settings.s3_bucket }],
	}).run();
	console.log('services ready');
}

main().catch((error) => { console.error(error); process.exit(1); });
